/*
 * Holds the UI references attached to one car: its rank line, head-top root, name, icon, attacked
 * sprite and tweener. It also holds item icon and item id lists pre-sized for 64 entries.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using CarLogic;

namespace CarRaceLogic
{
    public class CarUIComponent
    {
        public Transform RankLine;
        public Transform HTRoot;
        public GameObject RankEffect;
        public UILabel HTName;
        public UISprite HTIcon;
        public UISprite HTAttacked;
        public TweenAlpha HTweener;
        public UIAtlas Atlas;
        public float StartX;

        public List<UISprite> ItemIcons = new List<UISprite>(64);
        public List<RaceItemId> ItemIds = new List<RaceItemId>(64);
        public const float ICON_OFFSET = 36;

        /// <summary>
        /// Clears the lists rather than dropping them, so the object can be filled again. RankLine,
        /// HTRoot, RankEffect and StartX keep their values.
        /// </summary>
        public void Release()
        {
            HTName = null;
            HTIcon = null;
            HTAttacked = null;
            HTweener = null;
            Atlas = null;
            ItemIcons.Clear();
            ItemIds.Clear();
        }
    }
}
