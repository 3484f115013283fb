/*
 * Wraps a BaseLoad obtained from ResourcesCollect and turns its loaded object into a scene
 * instance. Callers poll IsDone until loading finishes, then read BaseObjectInstance, which
 * instantiates the object once, on first access. Car holders also get a disabled CarView.
 * OnDestory destroys the instance and hands the load back to ResourcesCollect.
 */
using System;
using UnityEngine;

public class BaseGenerate
{
	string path;
	string prefabName;
	/// <summary>
	/// This starts true, but only the parameterless constructor keeps it; the other constructors
	/// default it to false.
	/// </summary>
	bool islocal = true;
	bool isMultLangLoad;
	bool isDependence;
	
	//异步加载
	protected BaseLoad _baseload;
	protected GameObject _baseObject;
	
	public BaseGenerate() { }

	public BaseGenerate(string path, bool islocal = false, bool isMultLangLoad = false, bool isDependence = false)
	{
		this.path = path;
		this.islocal = islocal;
		this.isMultLangLoad = isMultLangLoad;
		this.isDependence = isDependence;
	}
	
	public BaseGenerate(string path, string perfabName, bool islocal = false, bool isMultLangLoad = false, bool isDependence = false)
	{
		this.path = path;
		this.islocal = islocal;
		prefabName = perfabName;
		this.isMultLangLoad = isMultLangLoad;
		this.isDependence = isDependence;
	}

	//判断是否加载完成
	public virtual bool IsDone()
	{
		if (_baseload == null)
			_baseload = ResourcesCollect.GetBaseGenegerateBaseLoad(path,prefabName, islocal, isMultLangLoad, isDependence,this);
		
		if (!_baseload.IsDone())
			return false;
		
		return true;
	}

	public BaseLoad Baseload
	{
		get { return _baseload; }
		set { _baseload = value; }
	}
	private void InstantiateAsCar()
    {
        // The clone comes from the holder's CarObject and is named after the holder plus
        // "(Clone)". The holder's JSON car data is parsed and registered in CarViewDataManager
        // under the holder's name.
        CarViewHolder carView = _baseload.BaseLoadObject as CarViewHolder;
        _baseObject = UnityEngine.Object.Instantiate(carView.CarObject) as GameObject;
        _baseObject.name = _baseload.BaseLoadObject.name + "(Clone)";

        //setup car view
        CarViewData carViewData = CarViewData.CreateFromJson(carView.CarData);
        CarViewDataManager.AddData(_baseload.BaseLoadObject.name, carViewData);
        CarView car =  _baseObject.AddComponent<CarView>();
        //init
        if (car != null)
        {
            car.carModel.SideWayFriction = 2.0f;
            car.enabled = false;
        }
    }

    public void BaseObjectInstantiate()
    {
        // Only the first call after loading creates an instance; later calls keep the same object
        // until the setter replaces it.
        if (_baseObject == null)
        {
            if (_baseload != null && _baseload.BaseLoadObject != null)
            {
                if (_baseload.BaseLoadObject is CarViewHolder)
                {
                   InstantiateAsCar();
                }
                else
                    _baseObject = UnityEngine.Object.Instantiate(_baseload.BaseLoadObject) as GameObject;
            }
        }
    }

	public virtual GameObject BaseObjectInstance
	{
		get 
        {
            BaseObjectInstantiate();
            return _baseObject;
		}
		set 
		{
			_baseObject = value;
		}
	}

    public UnityEngine.Object BaseLoadObject
    {
        get
        {
            // IsDone must have been called first, since _baseload is null until then.
            return _baseload.BaseLoadObject;
        }
    }
	/// <summary>
	/// 最安全的卸载方式，普通的资源不能卸载。
	/// </summary>
	/// <param name="time"></param>
	public virtual void OnDestory(float time = 0)
    {
		//单实例销毁
		MonoBehaviour.Destroy(_baseObject, time);

		//卸载
		if (isMultLangLoad == true)
		{
			// Multi-language loads are removed by this generator plus path. Other loads are
			// removed by path alone, and only those also drop the local loader reference.
			ResourcesCollect.RemoveMultLangLoad(this, path);
		}
		else
		{
			_baseload = null;
			ResourcesCollect.RemoveBaseLoad(path);
		}
	}
}
