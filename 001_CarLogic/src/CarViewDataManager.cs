/*
 * Keeps a static map from car name to CarViewData, loaded from and saved to a JSON text file. It
 * fills each CarView from that map through the CarView.InitCarView hook. The hook is set in the
 * static constructor, which runs only when a member of this class is first used, so the class must
 * be touched before views call InitCarView.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using LitJson;

public class CarViewDataManager
{
    static string DATA_FILE = "CarViewDatas.txt";

    static Dictionary<string, CarViewData> _allCarViewDatas = new Dictionary<string, CarViewData>();

    static CarViewDataManager()
    {
        CarView.InitCarView = InitCarViewDelegate;
    }

    public static void LoadDataFile()
    {
        string txt = File.ReadAllText(DATA_FILE);
        // Replaces the whole map, so entries added by AddData beforehand are lost.
        _allCarViewDatas = JsonMapper.ToObject<Dictionary<string, CarViewData>>(txt);
    }

    public static void SaveToDataFile()
    {
        File.WriteAllText(DATA_FILE, JsonMapper.ToJson(_allCarViewDatas));
    }

    public static void InitCarViewDelegate(CarView view)
    {
        // A name like Car(Clone)(Clone) becomes Car, the key looked up below.
        string carName = view.name.Replace("(Clone)", string.Empty);
        while(carName.Contains("(Clone)"))
        {
            carName = carName.Replace("(Clone)", string.Empty);
        }

        if (_allCarViewDatas.ContainsKey(carName))
        {
            _allCarViewDatas[carName].GetData(view);
        }
        else
        {
            D.LogWarning("InitCarViewDelegate do not contains name: " + carName);
        }
    }

    public static void AddData(string carName, CarViewData data)
    {
        _allCarViewDatas[carName] = data;
    }

    public static CarViewData GetCarViewData(string carName)
    {
        if (_allCarViewDatas.ContainsKey(carName))
        {
            return _allCarViewDatas[carName];
        }
        return null;
    }
}
