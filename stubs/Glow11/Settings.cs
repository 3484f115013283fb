// Stand-in for the Glow 11 effect asset (not rebuilt): the glow settings object a component keeps.
using System;

namespace Glow11
{
    [Serializable]
    public class Settings
    {
    }
}
