/*
 * Moves the car marker along five iTween paths to show current mileage. FixedUpdate reads
 * curTarget each physics step, and SetCarPoint finds the segment between two thresholds supplied
 * by SetListPoint and places the car at the matching fraction of that segment's path, so
 * SetListPoint must run before the first FixedUpdate.
 */
using UnityEngine;

public class UIGuildMileagePointCarSet : MonoBehaviour
{
    [Range(0, 500)]
    public int Percent;
    int[] ListPoint;
    public GameObject car;
    float Match;
    void Start()
    {
    }

    /// <summary>
    /// With thresholds 0, 100, 300 and CarPoint 200, path 2 is used at fraction 0.5. Path 3, and
    /// path 4 up to its midpoint, turn the car 180 degrees on Y; below 0 the car is left untouched.
    /// </summary>
    public void SetCarPoint(int CarPoint)
    {
        for (int i = 0; i < 5; i++)
        {
            if (CarPoint >= ListPoint[i] && CarPoint < ListPoint[i + 1])
            {
                car.SetActive(true);
                car.transform.localPosition = iTween.PointOnPath(iTweenPath.GetPath(string.Format("GuildMileagePath{0}", i + 1)), (float)(CarPoint - ListPoint[i]) / (float)(ListPoint[i + 1] - ListPoint[i]));
                if (i + 1 <= 2 || i + 1 >= 5 || (i + 1 == 4 && (float)(CarPoint - ListPoint[i]) / (float)(ListPoint[i + 1] - ListPoint[i]) > 0.5f))
                {
                    car.transform.localRotation = Quaternion.Euler(Vector3.zero);
                }
                else
                {
                    car.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                }
                return;
            }
        }
        if (ListPoint[5] <= CarPoint)
        {
            car.transform.localPosition = iTween.PointOnPath(iTweenPath.GetPath(string.Format("GuildMileagePath{0}", 5)), 1f);
            car.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

    public void SetListPoint(int[] listPoint)
    {
        ListPoint = listPoint;
    }
    void FixedUpdate()
    {
        SetCarPoint(UIGuildMileageDate.Instance.curTarget);
    }
}
