namespace CarLogic
{
	/// <summary>
	/// Race item ids; the race server gets them as one byte.
	/// </summary>
	public enum RaceItemId
	{
		None = 0,
		GAS,
		GROUPGAS,
		ROCKET,
		AUTO_TRACKING_MISSILE,
		FOG,
		FOG_COLLIDE,
		Banana,
		Mine,
		MagneticMine,
		WaterBomb,
		Blister,
		WaterFly,
		UFO,
		UFOConfuser,
		Angel,
		GrpoupAngel,
		Devil,
		Ink,
		CheatBox,
		ControlRevert,
		RevertDirectionGun,
		AOE,
		AirStrikeGas,
		Drag,
		Pretext,
		RaceBombBomb_Smaller,
		RaceBomb_Grass,
		SP1,
		GasItemMedius,
		Trade,
		RaceRemindSelfNoGarage,
		CopsCarItem,
		Cops_Block,
		Cops_Car,
		Cops_Gas,
		Cops_Nail,
		ChaseAttack,
		CopterAttack,
		BigRectItem,
		SmallRectItem,
		TaperItem,
		SpikeStripItem,

		UNDEFINED = None,
		Gas = GAS,
		SpeedGas = GAS,
		NitrogenOxide = GAS,
		NitrogenGas = GAS,
		NitroBottle = GAS,
		GroupGas = GROUPGAS,
		TeamGas = GROUPGAS,
		Rocket = ROCKET,
		Missile = ROCKET,
		Fog = FOG,
		InkBottle = Ink,
	}

	/// <summary>
	/// Item ids as the item tables of the server name some of them.
	/// </summary>
	public enum NetItemId
	{
		RaceMissile = (int)RaceItemId.ROCKET,
		RaceSkillMechaBlink = 200,
	}
}
