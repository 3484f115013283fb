/// <summary>
/// Steps of the grab parking guide (FocusId.GrabParkFocus) taken in UIGrabParking. Steps 5-7 are the
/// friend recommend window and 10-15 the car choice, so these fill the numbers around them.
/// </summary>
public static class GrabParkNewbeeStep
{
    public const int STEP_function_date_board = 2;
    public const int STEP_first_friend_icon = 3;
    public const int STEP_click_car = 4;
    public const int STEP_click_to_show_ad = 8;
    public const int STEP_show_car_info = 9;
    public const int STEP_flash_award_date = 16;
}
