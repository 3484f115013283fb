/// <summary>
/// Name tags for the parts of a car model: the seat, the front, middle and back of the body, and
/// the four wheels. carPartContainName gathers all eight, holding the values the fields had when
/// the class initialised.
/// </summary>
public static class CAR_MODEL {

	//座椅
	public static string carSeat = "_CC_";
    //车身->车头
    public static string carFrotBody = "_FB_";
	//车身->车中
	public static string carMidBody = "_MB_";
	//车身->车尾
	public static string carBackBody = "_BB_";
    //左前轮
    public static string CarLeftFrontWheel = "_LF_";
	//左后轮
	public static string CarLeftBackWheel = "_LB_";
    //右前轮
    public static string CarRightFrontWheel = "_RF_";
	//右后轮
	public static string CarRightBackWheel = "_RB_";



	//车模型部分的部位名称
	public static string[] carPartContainName = new string[]{carSeat,carFrotBody,carMidBody, carBackBody, CarLeftFrontWheel,CarLeftBackWheel,CarRightFrontWheel,CarRightBackWheel};

}
