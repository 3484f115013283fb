/*
 * Holds a car's progress on the race path: laps done, distances, tracked path nodes and position.
 */
using CarLogic;
using CarRaceLogic;
using UnityEngine;


public class CarStateInfo
{
    public int PastLapCount;
    public float PastDistance;
    public RacePathNode CurNode;
    public RacePathNode ClosestNode;
    public RacePathNode LastCorrectNode;
    public float LapPastDistance;
    public Vector3 Position;
}
