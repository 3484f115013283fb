using UnityEngine;

public enum ItemMainType
{		
	CAR = 1,
	DRESS = 2,
	FITTING = 3,
	PROPS = 4,
	ITEM = PROPS,
	DRAWING = 5,
	PART = 6,
    /// <summary>
    /// Values 7 and 8 are unused; CarPart jumps to 9.
    /// </summary>
    CarPart = 9,
    MainItemTypeCar = CAR,
    CLOTH = DRESS,
    // Types counted in hours in gift lists, as GiftItemViewCtrl's TemplateType.Item and Vip; nothing shows which is which.
    FirstDay = FITTING,
    HoursCar = 8,
}
