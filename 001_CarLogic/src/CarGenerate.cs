/*
 * Builds car GameObjects from resource prefabs and swaps their modifiable parts and suit effects.
 * LoadCar and LoadModifyCar get a prefab path from the car id and ask ResourcesManager.CreatBase
 * to instantiate it. They then set up CarView and CarAnimationController before passing the result
 * to the caller's callback. Part swapping runs through ChangePartDependRank, which marks each
 * matching child of "Models" as pending in carPartModifyFinshDic and then calls ChangePart and
 * ChangeCarPartIndeed for each queued part. Each finished part sets its slot back to 1, and
 * loadFinish fires when hasModfiyFinish finds no pending slot. Suit effects are loaded after the
 * parts and parented under the car's "Effects/suit" node.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CarGenerate
{
	/// <summary>
	/// Created lazily by getInstance and shared by all callers, so carPartModifyFinshDic and the
	/// _iCar fields below are shared by every car that is being modified.
	/// </summary>
	static private CarGenerate carGenerate = null;

	/// <summary>
	/// Number of tracked slots per car, matching the eight entries of carModifyInfo built in
	/// ChangePartDependRank: slot 0 gets the seat item, slots 1 to 3 the body items and slots 4 to
	/// 7 the wheel item.
	/// </summary>
	private const int CAN_MODIFY_COUNT = 8;
	
	private static int MODIFY_COUNT = 5;

	
	/// <summary>
	/// Keyed by car instance. Each int[] has CAN_MODIFY_COUNT entries, where 1 means done and 0
	/// means a part swap is still pending. hasModfiyFinish treats a car with no entry as finished.
	/// </summary>
	private Dictionary<GameObject, int[]> carPartModifyFinshDic = new Dictionary<GameObject, int[]>();//标记整体车改装件对应的完成情况

    /// <summary>
    /// Folder prefix for both part prefabs (see getModifyPath) and suit effect prefabs.
    /// </summary>
    public static readonly string CAR_PART_PATH = "Race/carpart/";

	/// <summary>
	/// Scratch copies of the current part item ids. ChangePartDependRank overwrites them on every
	/// call and reads them back only within that same call.
	/// </summary>
	private int _iCarSeat = -1;
	private int _iCarFrontBody = -1;
	private int _iCarMidBody = -1;
	private int _iCarBackBody = -1;
	private int _iCarWheel = -1;

	//构造函数
	public CarGenerate ()
	{
	}
	/// <summary>
	/// 获取本类的单例
	/// </summary>
	/// <returns>The instance.</returns>
	public static CarGenerate getInstance()
	{
		if( carGenerate == null )
		{
			carGenerate = new CarGenerate();
			carGenerate.init();
		}
		return carGenerate;
	}
	/// <summary>
	/// 初始化
	/// </summary>
	void init()
	{
	}
	/// <summary>
	/// 将整型数组初始化为1
	/// </summary>
	/// <param name="array">Array.</param>
	void memsetArray( ref int[] array )
	{
		// Marks every slot as done. ChangePartDependRank then zeroes only the slots it finds on
		// the model, so slots for parts the model lacks never block completion.
		for ( int i = 0; i < array.Length; i++) 
		{
			array[i] = 1;  //1表示已完成改装
		}
	}

	/// <summary>
	///  根据id抓取load路径
	/// </summary>
	/// <returns>The car path.</returns>
	/// <param name="id">Car id.</param>
	public static string GetCarPath(int id, bool isHightModel = true)
    {
        // Example: a car whose m_carResourceName is "abc" gives "Race/car/car_abc_high", or
        // "Race/car/car_abc_low" when isHightModel is false.
        CarItemInfo itemInfo = CarItemConfig.GetInstance().GetCarConfigInfoByCarId(id);
        string highLow = isHightModel ? "_high" : "_low";

        string pathFormat = @"Race/car/car{0}";
        return String.Format(pathFormat, ("_" + itemInfo.m_carResourceName)) + highLow;
    }

	/// <summary>
	/// 根据id加载车模型
	/// </summary>
	/// <param name="iCarid">I carid.</param>
	/// <param name="bIsHighModel">If set to <c>true</c> b is high model.</param>
	/// <param name="loadCarGenerate">Load car generate.</param>
	/// <param name="bUseInRace">If set to <c>true</c> b use in race.</param>
	/// <param name="nLayer">N layer.</param>
	/// <param name="obj">Object.</param>
	public void LoadCar( int iCarid, bool bIsHighModel = true, Action<BaseGenerate, System.Object> loadCarGenerate = null, bool bUseInRace= false, int nLayer= -1, System.Object  obj=null )
    {

        // Ids of zero or below are rejected before any load is requested, so the callback is not
        // invoked for them.
        if (iCarid <= 0)
        {
            D.LogError("CarId is wrong");
            return;
        }
        string path = GetCarPath(iCarid, bIsHighModel);

        // The setup below runs inside the CreatBase callback, so callers must rely on
        // loadCarGenerate and not on LoadCar having returned.
        Singleton<ResourcesManager>.Instance.CreatBase(path,
           (BaseGenerate bg, System.Object o) =>
           {
               if (bg.BaseObjectInstance != null)
               {

                   // Moves the new instance to a far-off point before the caller receives it, so
                   // callers have to place it themselves.
                   bg.BaseObjectInstance.transform.position = new Vector3(-10000, -10000, 0);
                   CarView cv = bg.BaseObjectInstance.GetComponent<CarView>();
                   if (null != cv)
                   {
                       cv.CarId = iCarid;
                       // A new CarAnimationController is added on each load, and its IsRacing flag
                       // carries bUseInRace.
                       CarAnimationController baseAnim = cv.gameObject.AddComponent<CarAnimationController>();
                       baseAnim.IsRacing = bUseInRace;
                   }
                   if (loadCarGenerate != null)
                   {
                       loadCarGenerate(bg, o);
                   }
               }
               else
               {
                   // When instantiation fails, only an error is logged and loadCarGenerate is not
                   // called.
                   D.LogError("CarGenerate loadCar error!");
                   return;
               }
           }, obj, true, false, false, false, false);
    }

	/// <summary>
	/// 加载改装了某一部件的车
	/// </summary>
	/// <param name="iCarid">I carid.</param>
	/// <param name="carPart">Car part.</param>
	/// <param name="itemId">Item identifier.</param>
	/// <param name="bIsHighModel">If set to <c>true</c> b is high model.</param>
	/// <param name="loadCarGenerate">Load car generate.</param>
	/// <param name="bUseInRace">If set to <c>true</c> b use in race.</param>
	/// <param name="nLayer">N layer.</param>
	/// <param name="obj">Object.</param>
	public void LoadModifyCarPart( int iCarid, CarPart carPart, int itemId, bool bIsHighModel = true, Action<BaseGenerate, System.Object> loadCarGenerate = null, bool bUseInRace= false, int nLayer= -1, System.Object  obj=null)
	{

		// Only values 0 to 4 are accepted, because they index the five-entry list built below.
		if( (int)carPart > 4 || (int)carPart < 0 )
		{
			D.LogError("carParm Enum is error!");
			return;
		}

		// Builds a five-entry list with itemId at the chosen position and 0 everywhere else; 0
		// selects the item-0 branch in ChangeCarPartIndeed. Example: if (int)carPart is 3, the
		// list is [0,0,0,itemId,0], which ChangePartDependRank reads as the wheel item for all
		// four wheel slots.
		List<int> carPartItem = new List<int>( 5 );
		for (int i = 0; i <= 4; i++) 
		{
			if( i == (int)carPart )
			{
				carPartItem.Add( itemId );
			}
			else
			{
				carPartItem.Add( 0 );
			}
		}
		LoadModifyCar( iCarid, carPartItem, bIsHighModel, loadCarGenerate, bUseInRace, nLayer, obj );
	}

	/// <summary>
	/// 加载整体车方法，包括了套件资源加载
	/// </summary>
	/// <param name="iCarid">I carid.</param>
	/// <param name="listCarPartItem">List car part item.</param>
	/// <param name="bIsHighModel">If set to <c>true</c> b is high model.</param>
	/// <param name="loadCarGenerate">Load car generate.</param>
	/// <param name="bUseInRace">If set to <c>true</c> b use in race.</param>
	/// <param name="nLayer">N layer.</param>
	/// <param name="obj">Object.</param>
	public void LoadModifyCar( int iCarid, List< int > listCarPartItem = null, bool bIsHighModel = true, Action<BaseGenerate, System.Object> loadCarGenerate = null, bool bUseInRace= false, int nLayer= -1, System.Object  obj=null)
	{
		if( iCarid <= 0 )
		{
			D.LogError("CarId is wrong");
			return;
		}

		string path = GetCarPath(iCarid, bIsHighModel);
		// bIsOpenCoolLook ends up true only when the car's CarEffectConfigInfo exists, its
		// suitIsOpen is set, and listCarPartItem is non-null with at least one non-zero entry.
		// Example: suitIsOpen true with list [0,0,0,0,0] gives false, and the car is set up as-is.
		bool bIsOpenCoolLook = false;
		CarEffectConfigInfo info = TableReader.GetInfo<CarEffectConfigInfo>(iCarid);
		if ( info != null ) {
			bIsOpenCoolLook = info.suitIsOpen;
			if ( bIsOpenCoolLook ) {
				if ( listCarPartItem == null )
				{
					bIsOpenCoolLook = false;
				}

				bool isSetZero = true;
				for (int i = 0; listCarPartItem != null && i < listCarPartItem.Count; ++i)
				{
					if (listCarPartItem[i] != 0)
					{
						isSetZero = false;
						break;
					}
				}
				if (isSetZero)
				{
					bIsOpenCoolLook = false;
				}
			}
		}

		Singleton<ResourcesManager>.Instance.CreatBase(path,
			(BaseGenerate bg, System.Object o) =>
			{
				if( bg.BaseObjectInstance != null )
				{
					bg.BaseObjectInstance.transform.position = new Vector3( -10000, -10000, 0 );
					// When there are parts to apply, CarView setup and the callback wait until
					// ChangePartDependRank reports that every pending slot has finished.
					if ( bIsOpenCoolLook )
                    {
						ChangePartDependRank( bg.BaseObjectInstance, iCarid, listCarPartItem, bUseInRace , nLayer ,
						                     ( bool bLoadFinish ) =>
						{
							// Setup and the callback happen only when a callback was supplied and
							// the swap reported success.
							if( loadCarGenerate != null && bLoadFinish )
							{
								CarView cv = bg.BaseObjectInstance.GetComponent<CarView>();
								if( null != cv )
								{
									cv.CarId = iCarid;
									CarAnimationController baseAnim = cv.gameObject.AddComponent<CarAnimationController>();
									baseAnim.IsRacing = bUseInRace;
								}
								// The suit name is derived from the whole item list. An empty name
								// means no suit applies, and the car is handed back at once.
								string suitName = Singleton<CarSuitConfig>.Instance.GetCarPartEffectName( listCarPartItem );
								
								if ( string.IsNullOrEmpty( suitName ) )
								{
									if( loadCarGenerate != null )
									{
										// Dropping the tracking entry means the next swap on this
										// instance starts from a fresh all-done array.
										if( carPartModifyFinshDic.ContainsKey( bg.BaseObjectInstance ) )
										{
											carPartModifyFinshDic.Remove(bg.BaseObjectInstance);
										}
										loadCarGenerate(bg, o);
									}
									return;
								}

								// No suit effect is loaded in a race; the swapped car is returned
								// directly.
								if( bUseInRace )
								{
									if( loadCarGenerate != null )
									{
										if( carPartModifyFinshDic.ContainsKey( bg.BaseObjectInstance ) )
										{
											carPartModifyFinshDic.Remove(bg.BaseObjectInstance);
										}
										loadCarGenerate(bg, o);
									}
									return;
								}

								CarItemInfo itemInfo = CarItemConfig.GetInstance().GetCarConfigInfoByCarId( iCarid );
								string carName = itemInfo.m_carResourceName;
								
								string suitPath =CAR_PART_PATH + suitName;

						// The car may have been destroyed by the time this second callback runs,
						// and the first check below handles that case.
						Singleton<ResourcesManager>.Instance.CreatBase(suitPath,
							                                                               ( BaseGenerate baseGene, System.Object ob ) =>
						{
							if( baseGene != null && baseGene.BaseObjectInstance != null )
							{
								// If the car is gone, the suit instance is discarded but
								// loadCarGenerate still runs with the original bg.
								if( bg == null || bg.BaseObjectInstance == null )
								{
									// Deactivating before Destroy hides the object at once,
									// because Unity only destroys it at the end of the frame.
									baseGene.BaseObjectInstance.SetActive( false ); 
									GameObject.Destroy(baseGene.BaseObjectInstance);
									if( loadCarGenerate != null )
									{
										loadCarGenerate( bg,o );
									}
									return;
								}
								// If the car has no "Effects/suit" node, the suit instance is
								// discarded and the car is returned without it.
								Transform toSetTrans = bg.BaseObjectInstance.transform.Find( "Effects/suit" );
								if( null != toSetTrans )
								{
									GameObject go = baseGene.BaseObjectInstance;
									//添加到Suit中
									go.transform.parent = toSetTrans;
									go.transform.localPosition = Vector3.zero;
									go.transform.localScale = Vector3.one;
								}
								else
								{
										baseGene.BaseObjectInstance.SetActive( false ); 
										GameObject.Destroy(baseGene.BaseObjectInstance);
								}

								if( loadCarGenerate != null )
								{
									if( carPartModifyFinshDic.ContainsKey( bg.BaseObjectInstance ) )
									{
										carPartModifyFinshDic.Remove(bg.BaseObjectInstance);
									}
										loadCarGenerate( bg,o );
								}
							}
						} ,null ,true ,false,true,false,false);
							}
					} );
				}
				else
				{
					// Path with no part swap or suit: only CarView setup and the callback.
					CarView cv = bg.BaseObjectInstance.GetComponent<CarView>();
					if( null != cv )
					{
						cv.CarId = iCarid;
						CarAnimationController baseAnim = cv.gameObject.AddComponent<CarAnimationController>();
						baseAnim.IsRacing = bUseInRace;
					}
					if( loadCarGenerate != null )
					{
						loadCarGenerate( bg,o );
					}
				}
			}
			else
			{
				D.LogError("CarGenerate loadCar error!");
			}

		}, obj, true, false, false, false, false);
	}

	/// <summary>
	/// Refreshes the suit on an existing car. It removes stale suit children and loads the suit for
	/// carPartItem, unless that same suit is already attached.
	/// </summary>
	public void LoadCarSuitEffect( GameObject carObj, List<int> carPartItem , int carId, Action<bool> loadFinish = null )
	{
		CarItemInfo itemInfo = CarItemConfig.GetInstance().GetCarConfigInfoByCarId( carId );
		string carName = itemInfo.m_carResourceName;
		string suitName = Singleton<CarSuitConfig>.Instance.GetCarPartEffectName( carPartItem );

		if ( string.IsNullOrEmpty( suitName ) ) 
		{
			Transform suitTrans = carObj.transform.Find( "Effects/suit" );
			if( null != suitTrans )
			{
				// GetComponentsInChildren also returns the "suit" node itself, which the name
				// check skips so that only its descendants are removed. The true argument includes
				// inactive children.
				Transform[] suitEffects = suitTrans.GetComponentsInChildren< Transform >( true );
				for( int iSuit = 0; iSuit < suitEffects.Length; iSuit++ )
				{
					if( suitEffects[iSuit].name != "suit" )
					{
						suitEffects[iSuit].gameObject.SetActive( false );
						GameObject.Destroy( suitEffects[iSuit].gameObject );
					}
				}
			}
			
			// The tracking entry is dropped, and completion reported, only when a loadFinish
			// callback is supplied.
			if( loadFinish != null )
			{
				if( carPartModifyFinshDic.ContainsKey( carObj ) )
				{
					carPartModifyFinshDic.Remove(carObj);
				}
				loadFinish(true);
			}
			return;
		}

		// Unity appends "(Clone)" to instantiated objects, so a child named suitName plus
		// "(Clone)" means this suit is already attached and needs no reload.
		Transform effect = carObj.transform.Find( "Effects/suit/" + suitName + "(Clone)" );//HzDWB_01
		
		if( null != effect )
		{
			if( loadFinish != null )
			{
				loadFinish( true );
			}
			return;
		}
		
		
		// Either a different suit or none is present, so all existing suit children are removed
		// before the new one loads.
		Transform effect2 = carObj.transform.Find( "Effects/suit" );//HzDWB_01
		if( null != effect2 )
		{
			Transform[] suitEffects = effect2.GetComponentsInChildren< Transform >( true );
			for( int iSuit = 0; iSuit < suitEffects.Length; iSuit++ )
			{
				if( suitEffects[iSuit].name != "suit" )
				{
					suitEffects[iSuit].gameObject.SetActive( false );
					GameObject.Destroy( suitEffects[iSuit].gameObject );
				}
			}
		}
		
		string suitPath = CAR_PART_PATH + suitName;
		
		Singleton<ResourcesManager>.Instance.CreatBase(suitPath,
		                                                               ( BaseGenerate baseGene, System.Object ob ) =>
		{
			// loadFinish is invoked only when the load produced an instance, whether or not that
			// instance could be parented.
			if( baseGene != null && baseGene.BaseObjectInstance != null )
			{
				Transform toSetTrans = carObj.transform.Find( "Effects/suit" );
				if( null != toSetTrans )
				{
					GameObject go = baseGene.BaseObjectInstance;
					//添加到Suit中
					go.transform.parent = toSetTrans;
					go.transform.localPosition = Vector3.zero;
					go.transform.localRotation = new Quaternion( 0, 0, 0, 0 );
					go.transform.localScale = Vector3.one;
				}
				else
				{
					baseGene.BaseObjectInstance.SetActive( false ); 
					GameObject.Destroy(baseGene.BaseObjectInstance);
				}

				if( loadFinish != null )
				{
					loadFinish( true );
				}
			}
			
		} ,null ,true ,false,true,false,false);
	}

	public void LoadModifyCarPartByGo( GameObject objCar, int iCarId, CarPart carPart, int iItemId, bool bUseInRace= false, Action<bool> loadFinish = null, int nLayer= -1 )
	{
		if( (int)carPart < 0 || (int)carPart > 4 )
		{
			D.LogError("carPart param is error!");
			return;
		}
		
		// Builds the same five-entry list as LoadModifyCarPart, but applies it to an existing car
		// instance with no suit handling; loadFinish comes straight from ChangePartDependRank.
		List<int> carPartItem = new List<int>();
		for (int i = 0; i <= 4; i++) 
		{
			if( i == (int)carPart )
			{
				carPartItem.Add( iItemId );
			}
			else
			{
				carPartItem.Add( 0 );
			}
		}
		
		ChangePartDependRank( objCar, iCarId, carPartItem, bUseInRace, nLayer, loadFinish);
		
	}

	public void LoadModifyCarPartsByGo( GameObject objCar, int iCarId, List< int > carParts, bool bUseInRace= false, Action<bool> loadFinish = null, int nLayer= -1 )
	{
		if ( null == objCar )
		{
			D.LogError( "objCar is null, please check the param objCar" );
			return;
		}
		// Rejects null or empty lists. A non-empty list still needs five entries, because
		// ChangePartDependRank reads indices 0 to 4.
		if ( carParts == null || ( carParts != null && carParts.Count == 0 ) )
		{
			D.LogError( "[LoadModifyCarPartsByGo]carParts is not correct, please check it" );
			return;
		}

		// Once all parts finish, outside a race the suit effect is refreshed and reports through
		// loadFinish; in a race loadFinish is called directly.
		ChangePartDependRank( objCar, iCarId, carParts, bUseInRace, nLayer, ( bool bFinish ) =>
		{
	                                                   if( bFinish )
	                                                   {
		                                                  if ( !bUseInRace ) 
			                                               {		                               
																LoadCarSuitEffect( objCar, carParts, iCarId, loadFinish );
						                               }
													else 
													  	{
															if( loadFinish != null )
															{
															loadFinish(true);
															}
													   }

	                                                   }
	                                               });
	}

	//按依赖顺序加载部件
	void ChangePartDependRank(GameObject carMode,int iCarId, List< int > carPartItem, bool bUseInRace= false,int Layer= -1, Action<bool> loadFinish= null)
	{

		if (carMode == null )
		{
			D.LogError("carMode or Rank is something wrong");
			return;
		}
		if (carPartItem == null )
		{
			D.LogError ("carPartItem is something wrong");
			return;
		}

		// A car that is already tracked keeps its existing array. Otherwise a fresh all-done array
		// is created, and only the slots found below are set to pending.
		if( !carPartModifyFinshDic.ContainsKey( carMode ) )
		{
			int[] carPartModfiyDic = new int[CAN_MODIFY_COUNT];
			memsetArray( ref carPartModfiyDic );
			carPartModifyFinshDic.Add( carMode, carPartModfiyDic );
		}

		// carPartItem order is front body, mid body, back body, wheel, seat.
		_iCarFrontBody = carPartItem[0];
		_iCarMidBody = carPartItem[1];
		_iCarBackBody = carPartItem[2];
		_iCarWheel = carPartItem[3];
		_iCarSeat = carPartItem[4];

		// Reordered so it can be indexed by getTransIndex: slot 0 gets the seat item, slots 1 to 3
		// the body items, and slots 4 to 7 all receive the same wheel item.
		int[] carModifyInfo = new int[] { _iCarSeat, _iCarFrontBody, _iCarMidBody, _iCarBackBody, _iCarWheel, _iCarWheel, _iCarWheel, _iCarWheel };
		
		List< Transform > tempAryChangePart = new List<Transform>();
		//添加了子部件替换
		Transform[] allPartTrans = carMode.transform.Find( "Models" ).GetComponentsInChildren<Transform>( true );
		int allPartCount = allPartTrans.Length;
		int carPartCount = CAR_MODEL.carPartContainName.Length;
		// The car must have a "Models" child. The loop starts at 1 to skip Models' own transform,
		// which GetComponentsInChildren returns first.
		for (int iPart = 1; iPart < allPartCount; iPart++) 
		{
			Transform part = allPartTrans[iPart];
			for (int j = 0; j < carPartCount; j++) 
			{
				if( part.name.Contains( CAR_MODEL.carPartContainName[j] ) )
				{
					// Inactive parts are not queued for change, but their slot is still marked
					// pending below.
					if( part.gameObject.activeSelf )
					{
						tempAryChangePart.Add( part );
					}
					int iIndex = getTransIndex( part );
					if( carPartModifyFinshDic.ContainsKey( carMode ) )
					{
						// All pending marks are set before any ChangePart call. This stops parts
						// that complete synchronously (item 0, unknown item or already attached)
						// from making hasModfiyFinish report done while later parts are still
						// unmarked.
						carPartModifyFinshDic[ carMode ][ iIndex ] = 0;                              
					}
					else
					{
						D.LogError( "[ChangePartDependRank] carPartModfiyDic is null" );
						return;
					}
				}
			}
		}
		
		//按依赖关系替换，先车座后车身
		for( int iTemp = 0; iTemp < tempAryChangePart.Count; iTemp++ )
		{
			// Parts are processed in the hierarchy order returned by GetComponentsInChildren.
			ChangePart( carMode, tempAryChangePart[ iTemp ], iCarId, carPartItem, carModifyInfo, bUseInRace, Layer,loadFinish );
		}

	}
	/// <summary>
	/// 通过名字获取trans的列序号
	/// </summary>
	/// <returns>The trans index.</returns>
	/// <param name="trans">Trans.</param>
	int getTransIndex( Transform trans )
	{
		string oriName = trans.name;
		int partIndex = -1;
		// Returns the first index whose name is a substring of the transform's name, so when one
		// entry contains another the earlier one wins. Returns -1 when nothing matches.
		for (int i = 0; i < CAR_MODEL.carPartContainName.Length; i++) 
		{
			if( oriName.Contains( CAR_MODEL.carPartContainName[ i ])  )
			{
				partIndex = i;
				break;
			}
		}
		return partIndex;
	}
	/// <summary>
	/// 外部调用接口
	/// </summary>
	/// <param name="partTrans">Part trans.</param>
	/// <param name="iCarid">I carid.</param>
	/// <param name="carPartItem">Car part item.</param>
	/// <param name="carModifyInfo">Car modify info.</param>
	public void ChangePart( GameObject carObj, Transform partTrans, int iCarId, List<int> carPartItem, int [] carModifyInfo, bool bUseInRace, int Layer, Action<bool> loadFinish = null )
	{
		// For these inputs it returns without marking the slot or calling loadFinish.
		if( partTrans == null || iCarId < 0 || carPartItem == null )
		{
			return;
		}

		int iIndex = getTransIndex( partTrans );
		
		// The item for this slot comes from carModifyInfo, which is already reordered by slot, not
		// from carPartItem.
		int iCarPartItem = carModifyInfo[ iIndex ];

		ChangeCarPartIndeed(carObj, partTrans, iCarPartItem, iIndex, iCarId, bUseInRace, Layer,loadFinish);

	}


	/// <summary>
	///  返回对应路径
	/// </summary>
	/// <returns>The modify path.</returns>
	/// <param name="iCarId">I car identifier.</param>
	/// <param name="iCarPartItem">I car part item.</param>
	private string getModifyPath(GameObject carModel, Transform oriPart, int iCarPartItem, int iIndex,int iCarId)
	{
		string oriName = oriPart.name;
		CarItemInfo carInfo = CarItemConfig.GetInstance().GetCarConfigInfoByCarId ( iCarId );
		if (carInfo == null)
		{
			D.LogError ("ChangeCarPartIndeed get carInfo  wrong!");
		}

		// An unknown item marks its slot done and yields an empty path.
		ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetItemById( iCarPartItem );
		if ( itemInfo == null )
		{
			D.LogError( "iCarPartItem has something wroing" );
			carPartModifyFinshDic[carModel][ iIndex ] = 1;
			return string.Empty;
		}
		string resourceName = itemInfo.m_modelResource;

		string highLow = null;
		// Only the original part's name picks the variant. For a part whose name lacks "high",
		// every "high" in the resource name becomes "low". Example: resource "wheel_high" gives
		// "Race/carpart/wheel_low" on a low part and stays "Race/carpart/wheel_high" on a high
		// part.
		if ( oriName.Contains( "high" ) )
		{
			highLow = "high";
		}
		else
		{
			highLow = "low";
			resourceName = resourceName.Replace( "high", "low" );
		}
		
		return CAR_PART_PATH + resourceName;
	}

	public void ChangeCarPartIndeed(GameObject carModel,Transform toChangePart, int iCarPartItem,  int iIndex, int iCarId, bool bUseInRace, int Layer, Action<bool> loadFinish = null)
	{
		// Item 0 takes the part back toward its default look instead of loading anything.
		if( iCarPartItem == 0 )
		{
			string oriName = toChangePart.name;
			// Captures the third underscore-delimited token together with its surrounding
			// underscores. Example: "car01_high_LF_P01" yields "_LF_". A name that doesn't match
			// yields an empty key.
			string key = System.Text.RegularExpressions.Regex.Match( oriName, "^[a-zA-Z0-9]+_[a-zA-Z0-9]+(_[a-zA-Z0-9]+_)" ).Groups[1].Value;
			// Only parts with "P0" after their first character are removed; for any other part
			// this branch just marks the slot done.
			int iIndex2 = oriName.IndexOf( "P0" );
			if( iIndex2 > 0 )
			{
				toChangePart.gameObject.SetActive( false );

				// Siblings returned by Utils.GetRenderersByNames for the key are switched back on,
				// except the part being removed.
				MeshRenderer[] mrs = Utils.GetRenderersByNames( toChangePart.parent, new string[]{ key } );
				for( int iRenderer = 0; iRenderer < mrs.Length; iRenderer++ )
				{
					if( mrs[ iRenderer ].gameObject == toChangePart.gameObject )
						continue;
					mrs[ iRenderer ].gameObject.SetActive( true );
				}

				// The part was hidden first because Destroy only takes effect at the end of the
				// frame.
				GameObject.Destroy(toChangePart.gameObject);
			}
			if( carPartModifyFinshDic.ContainsKey( carModel ) )
			{
                carPartModifyFinshDic[ carModel ][ iIndex ] = 1;
			}
			else
			{
				D.LogError( "[ChangePartIndeed] carPartModifyFinshDic is null" );
				return;
			}
			bool bFinsh = hasModfiyFinish( carModel );
			if( bFinsh && loadFinish != null )
			{
				loadFinish( true );
			}
			return;
		}
		
		ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetItemById(iCarPartItem);
		// For an unknown item the slot is still marked done, so the rest of the car can finish.
		if( itemInfo == null )
		{
           carPartModifyFinshDic[ carModel ][ iIndex ] = 1;
           bool finsh = hasModfiyFinish( carModel );
           if( finsh && loadFinish != null )
           {
				loadFinish( true );
           }
           D.LogError( "iCarPartItem has something wroing" );
			return;
		}
		string resourceName = itemInfo.m_modelResource;

		string modifyPath = getModifyPath( carModel, toChangePart,  iCarPartItem, iIndex, iCarId );

		string nowPartName = toChangePart.name;
		bool bIsExist = false;
		// Wheel instances for slots 5 to 7 have their "_LF_" token renamed further down, so the
		// corner token is turned back to "_LF_" before the comparison. Example: "rim_RB_01(Clone)"
		// becomes "rim_LF_01(Clone)", which equals resource "rim_LF_01" plus "(Clone)", so no
		// reload happens.
		if( iIndex >= 4 && iIndex <= 7 )
		{
			string[] tempAry = new string[]{ "_LF_", "_RF_", "_LB_", "_RB_" };
			for (int i = 0; i < tempAry.Length; i++) 
			{
				if( nowPartName.Contains( tempAry[i] ) )
				{
					nowPartName = nowPartName.Replace( tempAry[i], "_LF_" );
					break;
				}
			}
			if( nowPartName == ( itemInfo.m_modelResource + "(Clone)" ) )
			{
				bIsExist = true;
			}
		}
		else
		{
			if( nowPartName == ( itemInfo.m_modelResource + "(Clone)" ) )
			{
				bIsExist = true;
			}
		}


		// The part already shows the requested item, so its slot is marked done without a load.
		if( bIsExist )
		{
			carPartModifyFinshDic[ carModel ][ iIndex ] = 1;
			bool bFinsh = hasModfiyFinish( carModel );
			if( bFinsh && loadFinish != null )
			{
				loadFinish( true );
			}
			return;
		}

	Singleton<ResourcesManager>.Instance.CreatBase(modifyPath,
			( BaseGenerate bg, System.Object o ) =>
			{

				if( bg.BaseObjectInstance != null )
				{
					// The original part may have been destroyed while the load was pending; in
					// that case the new instance is discarded.
					if( toChangePart == null )
					{
						GameObject.Destroy( bg.BaseObjectInstance );
						return;
					}
					GameObject go = bg.BaseObjectInstance;
					// The new part takes over the original's parent and local position, rotation
					// and scale. The original is hidden here, not destroyed.
					Transform parentTrans = toChangePart.parent;
					Vector3 scale = toChangePart.localScale;
					Quaternion qua = toChangePart.localRotation;
					Vector3 pos = toChangePart.localPosition;
					toChangePart.gameObject.SetActive(false );
					go.transform.parent = parentTrans;
					go.transform.localPosition = pos;
					go.transform.localRotation = qua;
					go.transform.localScale = scale;
				//special deal , make the zuo dian jing png back pic county hand weel
				if ( !( toChangePart.name.Contains( "_P0" ) ) )
				{
					// Parts in slots 6 and 7 without "_P0" get an x scale of exactly -1, which
					// mirrors the mesh; y and z keep the original scale.
					if( iIndex == 6 || iIndex == 7 )
					{
						Vector3 euler = qua.eulerAngles;
						go.transform.localScale = new Vector3( -1, scale.y, scale.z );
					}
				}
				
				if( iIndex >= 5 && iIndex <=7 )
				{
					// Replaces the "_LF_" token with this slot's entry from
					// CAR_MODEL.carPartContainName, so each wheel instance is named after its own
					// slot.
					string partName = CAR_MODEL.carPartContainName[ iIndex ];
					if( go.name.Contains( "_LF_" ) )
					{
						go.name = go.name.Replace( "_LF_", partName );
					}
				}
				
				// -1 keeps the prefab's layer. Any other value is applied to the new part through
				// NGUITools.SetLayer.
				if( Layer != -1 )
				{
					NGUITools.SetLayer( go.gameObject, Layer );
				}

				//修改carview的renders
				CarView carView = carModel.GetComponent<CarView>();
				if( null != carView )
				{
						// The name checks are independent substring tests, so one name can update
						// several CarView entries; each entry then points at the new part's
						// renderer or transform.
						if( go.name.Contains( "MB" ) )
						{
							carView.CarRenders[ 0 ] = go.GetComponent<MeshRenderer>();
							carView.CarMaterial = go.GetComponent<Renderer>().sharedMaterial;
						}
						if( go.name.Contains ( "LF" ) )
						{
							carView.frontGraphics[0] = go.transform;
							carView.CarRenders[2] = go.GetComponent<MeshRenderer>();
						
						}
						if( go.name.Contains ( "RF" ) )
						{
							carView.frontGraphics[1] = go.transform;
							carView.CarRenders[4] = go.GetComponent<MeshRenderer>();
						
						}
						if( go.name.Contains ( "LB" ) )
						{
							carView.rearGraphics[0] = go.transform;
							carView.CarRenders[1] = go.GetComponent<MeshRenderer>();
						
						}
						if( go.name.Contains ( "RB" ) )
						{
							carView.rearGraphics[1] = go.transform;
							carView.CarRenders[3] = go.GetComponent<MeshRenderer>();
								
						}
						
					}
				//销毁原来车部件，最新改动不要销毁,原先注释掉，新改动在赛车场景中销毁原来车部件
				if( toChangePart.name.Contains( "P0" ) )
				{
					GameObject.Destroy(toChangePart.gameObject);
				}
				else
				{
					if( bUseInRace )
					{
						GameObject.DestroyImmediate(toChangePart.gameObject);
					}
				}
				// Marks this slot done. Whichever part finishes last sees no pending slot and
				// triggers loadFinish.
				carPartModifyFinshDic[ carModel ][ iIndex ] = 1;
				bool bFinsh = hasModfiyFinish( carModel );
				if( bFinsh && loadFinish != null )
				{
						loadFinish(true );
				}
						
				}
				else
				{
					// When the load fails, the slot stays pending, so loadFinish does not fire for
					// this car.
					D.LogError ("ChangeCarPartIndeed error!");
					return;
				}
				
			} , null ,true ,false,true,false,false );




	}


	/// <summary>
	/// 获取carModel的总根节点二级子成员，2种目录结构要单独处理
	/// </summary>
	/// <returns>The part need combine.</returns>
	/// <param name="carObjRoot">Car object root.</param>
	/// <param name="partTrans">Part trans.</param>
	public void GetPartNeedCombine( GameObject carObjRoot, ref Transform[] partTrans )
	{
		if ( null == carObjRoot || partTrans == null )
		{
			return;		
		}

		// Without the includeInactive flag, only active transforms are searched, and the root
		// itself is among them.
		Transform[] allTrans = carObjRoot.GetComponentsInChildren< Transform >();
		int transLength = allTrans.Length;
		if( transLength == 0 )
		{
			return;
		}

		string[] tempArry = new string[]{ "MB","CC", "IB", "IF", "ILR", "SS", "TT" };
		int loadLength = tempArry.Length;

		// At most seven entries are collected. Any more matches are ignored, and unused entries
		// remain null.
		Transform[] loadedParts = new Transform[ loadLength ];
		int index = 0;

		for (int i = 0; i < transLength; i++) 
		{
			Transform trans = allTrans[ i ];
			for (int j = 0; j < tempArry.Length; j++) 
			{
				// A transform whose name contains two tokens is stored once per token. partTrans
				// is replaced only when the scan completes, so the early returns leave it
				// unchanged.
				if( trans.name.Contains( tempArry[ j ] ) && index < loadLength )
				{
					loadedParts[ index ] = trans;
					index++;
				}
			}
		}

		partTrans = loadedParts;
	}


	public void RotateTheWhellForShow( Transform carTrans )
	{
		//星车特殊处理
		string[] tempAry = new string[]{ "_LF_", "_RF_", "_LB_", "_RB_" };
		
		Transform[] suitEffects = carTrans.GetComponentsInChildren< Transform >( );
		for( int i = 0; i < suitEffects.Length; i++ )
		{
			for (int j = 0; j < tempAry.Length; j++) 
			{
				// Only the first two tokens, "_LF_" and "_RF_", qualify, so only active front
				// wheels are turned. Each call subtracts another 15 degrees of yaw; example: a
				// wheel at y = 90 goes to 75, then to 60 on a second call.
				if ( suitEffects[ i ].name.Contains( tempAry[ j ] ) && j < 2 )
				{		
					Quaternion qua = suitEffects[ i ].localRotation;
					suitEffects[ i ].localRotation = Quaternion.Euler( new Vector3( qua.eulerAngles.x, qua.eulerAngles.y - 15f, qua.eulerAngles.z ) );
				}
			}
		}
	}

	/// <summary>
	/// 通过车模型判定车是否已经改装完成
	/// </summary>
	/// <returns><c>true</c>, if modfiy finish was hased, <c>false</c> otherwise.</returns>
	/// <param name="carModel">Car model.</param>
	private bool hasModfiyFinish(GameObject carModel)
	{
		if( null == carModel )
		{
			D.LogError( "[hasModifyFinsh] Param carModel is null" );
			return false;
		}
		// Starts as true, so a car with no tracking entry counts as finished; any slot still at 0
		// makes the result false.
		bool bFinsh = true;
		if( carPartModifyFinshDic.ContainsKey( carModel ) )
		{
			for (int i = 0; i < carPartModifyFinshDic[ carModel ].Length; i++) 
			{
				if( carPartModifyFinshDic[ carModel][ i ] == 0 )
				{
					bFinsh = false;
				}
			}
		}
		return bFinsh;
	}

};
