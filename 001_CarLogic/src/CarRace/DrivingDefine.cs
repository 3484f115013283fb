/*
 * Integer codes for driving levels and race kinds. The novice and advanced codes share the values
 * 0 to 3, so a value alone does not tell which group it belongs to.
 */
namespace CarRace
{
    public class DrivingDefine
    {
        public const int Novice_1 = 0;
        public const int Novice_2 = 1;
        public const int Novice_3 = 2;
        public const int Novice_4 = 3;
        public const int Advanced_1 = 0;
        public const int Advanced_2 = 1;
        public const int Advanced_3 = 2;
        public const int Advanced_4 = 3;
        public const int PropsRace1 = 1;
        public const int PropsRace2 = 2;
        public const int PropsRace3 = 3;
        public const int SpeedRace1 = 4;
        public const int SpeedRace2 = 5;
        public const int SpeedRace3 = 6;
    }
}
