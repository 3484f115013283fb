/*
 * Static positions and rotations for placing a camera, a car and an actor, plus the camera height
 * limits camPoint_highest and camPoint_lowest.
 */
using UnityEngine;

public class Camera3DDefine
{     
   /*
   * 参考占比缩小   
   */ 
   public static Vector3 camPosStart = new Vector3(-1.15f, 0.28f, 0.85f);
   public static Vector3 camPos = new Vector3(0.15f, 0.18f, 1.3f);
   public static Vector3 carPosDefault = new Vector3(9.63f, -1.16f, 1.4f);
   /// <summary>
   /// The Vector4 converts implicitly to a Vector3, so its fourth component is dropped.
   /// </summary>
   public static Quaternion carRotDefault = Quaternion.Euler(new Vector4(0.4f, 216, 0));
   public static Vector3 actorPosDefault = new Vector3(10.27f, -1.16f, 0.83f);
   public static Quaternion actorRotDefault = Quaternion.Euler(new Vector4(0, 195, 0));

   public static Quaternion camRotStart = Quaternion.Euler(new Vector4(6.5f, 125, 0));
   public static Quaternion camRot = Quaternion.Euler(new Vector4(6.5f, 184, 0));


   public static float camPoint_highest = 0.6f;
   public static float camPoint_lowest = 0.05f;
}
