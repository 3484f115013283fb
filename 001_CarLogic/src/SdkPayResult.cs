/*
 * SDK payment outcomes as int codes 0 to 3.
 */
using UnityEngine;
public enum SdkPayResult:int
{
    Failure=0,
    Susscess=1,
   Cancel=2,
    AmountErr=3,
}
