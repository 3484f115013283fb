/*
 * Drives the card-shuffle animations of the PVP gamble screen and provides a few list helpers.
 * Each of Shuffle1 to Shuffle4 records the cards' local positions and snaps the cards to one spot.
 * After a delay through GlobalDelegate's View.CallDelay, the cards are rotated to 180 degrees
 * about y and sprung back; this return step is skipped when handler is null, leaving the cards
 * piled. Shuffle randomises a list in place, and the two Get helpers filter lists into queues.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CarLogic;

public class PVPGambleUtily : Singleton<PVPGambleUtily>, IInit
{
    private Vector3[] oldPos;

    public PVPGambleUtily()
    {

    }

    public void Init()
    {
    }

    public void Shuffle1(PVPGambleCard[] cards, UIHandler handler)
    {
        if (null == cards)
        {
            return;
        }

        var oldPos = new Vector3[cards.Length];
        for (int i = 0; i < oldPos.Length; i++)
        {
            oldPos[i] = cards[i].transform.localPosition;
        }

        for (int i = 0; i < cards.Length; i++)
        {
            var z = cards[i].transform.localPosition.z;
            cards[i].transform.localPosition = new Vector3(165, -45, z);
            // Cards are piled at (165, -45) keeping their own depth, and are turned 180 degrees
            // about y with a random tilt about z. After one second they straighten and spring
            // back.
            cards[i].transform.localEulerAngles = new Vector3(0, 180, UnityEngine.Random.Range(0, 360));
        }

        Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
        {
            if (null == handler)
            {
                return;
            }

            for (int i = 0; i < cards.Length; i++)
            {
                var go = cards[i].gameObject;
                TweenRotation.Begin(go, 0.3f, Quaternion.Euler(new Vector3(0, 180, 0)));
                SpringPosition.Begin(go, oldPos[i], 10);
            }
        }, 1.0f);
    }

    public void Shuffle2(PVPGambleCard[] cards, UIHandler handler)
    {
        var oldPos = new Vector3[cards.Length];
        for (int i = 0; i < oldPos.Length; i++)
        {
            oldPos[i] = cards[i].transform.localPosition;
        }

        for (int i = 0; i < cards.Length; i++)
        {
            var z = cards[i].transform.localPosition.z;
            cards[i].transform.localPosition = new Vector3(165, -45, z);
            cards[i].transform.localScale = new Vector3(0.001f, 0.001f, z);
        }

        Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
        {
            if (null == handler)
            {
                return;
            }

            for (int i = 0; i < cards.Length; i++)
            {
                var go = cards[i].gameObject;
                // Each card starts its own return i * 0.2 seconds after the one-second delay, so
                // with four cards the last one starts at 1.6 seconds; its target position is
                // passed in rather than captured.
                Singleton<GlobalDelegate>.Instance.View.CallDelay<Vector3>(delegate (Vector3 pos)
                {
                    // Three full turns about z while the card grows from almost zero scale back to
                    // one.
                    TweenRotationBy.Begin(go, 0.3f, Vector3.forward, 1080, Space.Self);
                    SpringPosition.Begin(go, pos, 10);
                    TweenScale.Begin(go, 0.3f, Vector3.one);
                }, i * 0.2f, oldPos[i]);
            }
        }, 1.0f);
    }

    public void Shuffle3(PVPGambleCard[] cards, UIHandler handler)
    {
        var oldPos = new Vector3[cards.Length];
        for (int i = 0; i < oldPos.Length; i++)
        {
            oldPos[i] = cards[i].transform.localPosition;
        }

        for (int i = 0; i < cards.Length; i++)
        {
            var z = cards[0].transform.localPosition.z;
            cards[i].transform.localPosition = new Vector3(165, -45, z);
        }

        // Fans the pile out from the middle. With 5 cards, half is 2, start is 1 and end is 2.
        // Step 1 moves card 1 left 7 with a +10 degree tilt and card 2 right 7 with a -10 degree
        // tilt; step 2 does cards 0 and 3 with 14 and 20. With an odd count the last card is not
        // fanned.
        var half = cards.Length / 2;
        var anotherHalf = half + 1;
        const float fanStep = 7f;

        TweenRotationBy tween = null;
        Vector3 newPos = Vector3.zero;
        var start = half - 1;
        var end = anotherHalf - 1;
        for (int i = 1; i <= half; i++)
        {
            newPos = cards[start].gameObject.transform.localPosition;
            newPos.x = newPos.x - fanStep * i;
            tween = TweenRotationBy.Begin(cards[start].gameObject, 0.1f, Vector3.forward, 10 * i, Space.Self);
            SpringPosition.Begin(cards[start].gameObject, newPos, 10);

            newPos = cards[end].gameObject.transform.localPosition;
            newPos.x = newPos.x + fanStep * i;
            tween = TweenRotationBy.Begin(cards[end].gameObject, 0.1f, Vector3.forward, -10 * i, Space.Self);
            SpringPosition.Begin(cards[end].gameObject, newPos, 10);

            start--;
            end++;
        }

        Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
        {
            if (null == handler)
            {
                return;
            }

            for (int i = 0; i < cards.Length; i++)
            {
                var go = cards[i].gameObject;
                TweenRotation.Begin(go, 0.3f, Quaternion.Euler(new Vector3(0, 180, 0)));
                SpringPosition.Begin(go, oldPos[i], 10);
                TweenScale.Begin(go, 0.3f, Vector3.one);
            }
        }, 0.2f);
    }

    public void Shuffle4(PVPGambleCard[] cards, UIHandler handler, Action callback = null)
    {
        var oldPos = new Vector3[cards.Length];
        for (int i = 0; i < oldPos.Length; i++)
        {
            oldPos[i] = cards[i].transform.localPosition;
        }

        var interval = 0.3f;
        var endDelay = 0.3f;

        for (int i = 0; i < cards.Length; i++)
        {
            var z = cards[0].transform.localPosition.z;
            cards[i].transform.localPosition = new Vector3(425, 0, z);
            // Random.Range with ints excludes the upper bound, so each card spins one or two full
            // turns.
            TweenRotationBy.Begin(cards[i].gameObject, interval, Vector3.forward, 360 * UnityEngine.Random.Range(1, 3), Space.Self);
        }

        Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate 
        {
            if (null == handler)
            {
                return;
            }

            for (int i = 0; i < cards.Length; i++)
            {
                var go = cards[i].gameObject;
                TweenRotation.Begin(go, endDelay, Quaternion.Euler(new Vector3(0, 180, 0)));
                SpringPosition.Begin(go, oldPos[i], 10);
            }

        }, interval);

        // The callback fires 0.8 seconds after the call, after the 0.3-second return tween, and
        // runs even when handler is null.
        Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
        {
            if (null != callback)
            {
                callback();
            }
        }, interval + endDelay + 0.2f);
    }

    public void Shuffle(List<PVPGambleCard> list)
    {
        // Fisher-Yates shuffle in place: each step swaps position n with a random index from 0 to
        // n.
        System.Random rng = new System.Random();
        int n = list.Count;
        while (n > 1)
        {
            n--;
            var k = rng.Next(n + 1);
            var tmp = list[k];
            list[k] = list[n];
            list[n] = tmp;
        }
    }

    /// <summary>
    /// Returns the cards for which IsBackSide is true, in list order; a null list gives null rather
    /// than an empty queue.
    /// </summary>
    public Queue<PVPGambleCard> GetBackSideCard(List<PVPGambleCard> list)
    {
        if (null == list)
        {
            return null;
        }

        Queue<PVPGambleCard> queue = new Queue<PVPGambleCard>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].IsBackSide())
            {
                queue.Enqueue(list[i]);
            }
        }

        return queue;
    }

    public Queue<PVPGambleRewardItem> GetLeftRewardItems(List<PVPGambleRewardItem> list)
    {
        if (null == list)
        {
            return null;
        }

        Queue<PVPGambleRewardItem> queue = new Queue<PVPGambleRewardItem>();

        // Keeps the reward items whose playerId differs from the local player's, in list order.
        var playerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].playerId != playerId)
            {
                queue.Enqueue(list[i]);
            }
        }

        return queue;
    }
}
