/*
 * Debug panel that shows live physics readouts for the shared car and edits drift gas tuning
 * values. It draws nothing until a car has been loaded or found. The two DrawFloatLine overloads
 * edit a float or a Float in place through the base text-field helper.
 */
using UnityEngine;
using CarLogic;
using Glow11;

public class FactorDemo : DemoBase
{

    protected TeamGasScraper teamGas;
    public TeamGasScraper TeamGas { set { teamGas = value; } }
    public FactorDemo(AbstractView v)
        : base(v)
    { }
    protected override void drawMenu()
    {
        base.drawMenu();
        if (car == null)
        {
            return;
        }
        GUILayout.Label("线速度(m/s)：" + car.carState.LinearVelocity);
        // Converts metres per second to km/h, for example 10 m/s gives 36 km/h.
        GUILayout.Label("速度(km/h)：" + car.carState.LinearVelocity * 3.6f);
        GUILayout.Label("时间(s)：" + Time.time);
        GUILayout.Label("不是漂移的地面摩擦力：" + car.carState.GroundFriction.magnitude);
        GUILayout.Label("不是漂移的空气阻力：" + car.carState.AirDrag.magnitude);
        GUILayout.Label("TotalForce：" + car.carState.TotalForces.magnitude);

        GUILayout.Label("第几段：" + car.carState.CurDriftState.Stage);
        // Both gas lines show ScrapeValue as a percentage of MAX_GAS_VALUE, so half the maximum
        // reads 50.000%. Team gas reads 0 until TeamGas is assigned.
        GUILayout.Label(string.Format("组队Gas：{0:F3}%",  teamGas == null ? 0 : teamGas.ScrapeValue / RaceDefines.MAX_GAS_VALUE * 100));
        GUILayout.Label(string.Format("个人Gas：{0:F3}%", car.N2Scraper.ScrapeValue / RaceDefines.MAX_GAS_VALUE * 100));
        
        // Edited through a ref, so the static config field and the car model fields change
        // directly as you type.
        DrawFloatLine("漂移聚气参数：", ref RaceConfig.DriftCollectGasFactor, 120, 40);
        DrawFloatLine("漂移聚气校正参数(漂移距离)：", ref car.carModel.DfsAdjusted, 120, 60);
        DrawFloatLine("漂移聚气校正参数(速度差)：", ref car.carModel.DmvAdjusted, 120, 60);
    }
    /// <summary>
    /// Input that fails to parse leaves value untouched, and the field shows the stored value again
    /// next frame.
    /// </summary>
    private void DrawFloatLine(string name, ref float value, int nameWidth, int valueWidth)
    {
        string valueText = value.ToString();
        float f = 0;
        drawPropLine(name, ref valueText, nameWidth, valueWidth);
        if (float.TryParse(valueText, out f))
        {
            value = f;
        }
    }
    private void DrawFloatLine(string name, ref Float value, int nameWidth, int valueWidth)
    {
        float vf= (float)value;
        string valueText = vf.ToString();
        float f = 0;
        drawPropLine(name, ref valueText, nameWidth, valueWidth);
        if (float.TryParse(valueText, out f))
        {
            vf = f;
            value = (Float)vf;
        }
    }
}
