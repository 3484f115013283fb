/*
 * Declares the car level enum with R1 to R5, each tagged with a matching string attribute.
 */
using UnityEngine;

public enum CarLevelClass
{
    [StringValue("R1")]
    R1,
    [StringValue("R2")]
    R2,
    [StringValue("R3")]
    R3,
    [StringValue("R4")]
    R4,
    [StringValue("R5")]
    R5
}
