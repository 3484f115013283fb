/*
 * Plain holder for the names used by one gas bar: gas, scrape gas, effect and the two Tou names.
 * The effect start and end positions are not set by the constructor and stay at Vector3.zero until
 * assigned.
 */
using CarRaceLogic;
using UnityEngine;
using DG.Tweening;
namespace CarRaceLogic
{
    public class GasBarInfo
    {
        public string GasName;
        public string ScrapeGasName;
        public string GasEffect;
        public Vector3 GasEffectFromPos = Vector3.zero;
        public Vector3 GasEffectToPos = Vector3.zero;
        public string TouFrom;
        public string TouTo;

        public GasBarInfo(string name, string scrapeGasName, string effect, string touFrom, string touTo)
        {
            GasName = name;
            ScrapeGasName = scrapeGasName;
            GasEffect = effect;
            TouFrom = touFrom;
            TouTo = touTo;
        }
    }
}
