/*
 * Analytics contract: player sign-in and profile, level-ups, level start, fail and finish, custom
 * events, payments, purchases, item use, bonuses, app quit and clearing.
 */
using System.Collections.Generic;

public interface IDataAnalysis
{
    void OnInit();
    void SetPlayerSignIn(string serverName, PlayerData player);
    void SetPlayerInfo(PlayerData player);
    void OnLevelUp(int playerId, int playerLv);
    void StartLevel(string levelName);
    void FailLevel(string levelName, string reason);
    void FinishLevel(string levelName);
    /// <summary>
    /// datas defaults to null, so callers may log an event without extra fields.
    /// </summary>
    void OnEvent(AmbushEvent eventName, Dictionary<string, string> datas = null);
    void Pay(string orderId, double cash, string itemName, int itemNumber, double diamondPrice, string currencyType, string paymentType);
    void PaySuccess(string orderNum, string orderId, string isMonthCard, string amounts);
    void PayFailed(string orderId, string reason);
    void Buy(string itemName, int itemNumber, double diamondPrice);
    void Use(string itemName, int itemNumber);
    void Bonus(double amount, string bonusSource);
    void OnAppQuit();
    void Clear();
}
