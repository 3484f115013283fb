// Stand-in for the mirror reflection component on the stage models (not rebuilt): a plain behaviour that can be switched on and off; nothing is reflected.
using UnityEngine;

public class Mirror : MonoBehaviour
{
}
