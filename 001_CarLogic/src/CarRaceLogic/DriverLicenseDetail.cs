/*
 * Adds nothing of its own and runs the speed race manager's lesson flow.
 */
using UnityEngine;
using CarLogic;
namespace CarRaceLogic
{
    public class DriverLicenseDetail : DriverLicenseSpeedRaceManager
    {
    	public DriverLicenseDetail()
    	    :base()
    	{
    	}
    }
}
