// Steps of the grab parking guide in the energy shop; the shop is entered at the award step of GrabParkNewbeeStep.
public enum GrabParkStepId
{
    ClickEnterButton = 16,
    ClickFirstBuy = 17,
    ClickCloseButton = 18,
}
