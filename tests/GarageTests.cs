/*
 * Drives the garage's car logic against the test server. Each test registers canned replies with
 * server.On or pushes packets with server.Push, makes a request through the view models or
 * CarSend, checks the sent packet with Sent, and waits with Until for the reply to land. The Car
 * and Garage helpers build car packets and run the car-list exchange that fills GarageViewModel,
 * which most tests start from. The later tests cover CarViewData's JSON round trip onto a car's
 * clone and under a comma-decimal culture, MeshCombiner's atlas UVs, the screenshot camera, and
 * the gas curves sent from CarItemConfig.
 */
using System.Collections.Generic;
using System.Globalization;
using CarRaceGlobal;
using NetModule;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class GarageTests : GatewayTest
    {
        // The shipped cars: 2001 (family 200, class E, quality C) upgrades to 2002 and has the chips 2201-2204;
        // 2011 (quality B) is built from 10 parts 2101.
        static NetPacket Car(int id, int endTime = 0, int star = 0)
        {
            // Packs one car as the server sends it: fixed keepCards, five zero suit slots under
            // hyun, and no chips. The tests below use end time 0 for a car kept for good and a
            // later time for a timed car.
            return GameServer.Pack(0, 0, "car_id", id, "end_time", endTime, "starLevel", star, "keepCards", "50026;50025;50024",
                "hyun", new List<int> { 0, 0, 0, 0, 0 }, "chips", new List<NetPacket>());
        }

        // The garage opening: the car list asked for (71/1) and answered (71/2), the driving car shown first.
        void Garage(params NetPacket[] cars)
        {
            Connect();
            // The player's level and driving car are set before the list arrives. The driving car
            // is the first packet's car_id, so callers pass that car first.
            Singleton<GlobalData>.Instance.PlayerInfo.Level = (Int)1;
            Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id = cars[0].GetField<int>("car_id");
            // Answers the list request 71/1 with every given car in one 71/2 reply.
            server.On(71, 1, req => new[] { GameServer.Pack(71, 2, "carList", new List<NetPacket>(cars)) });
            List<CarVO> got = null;
            // InitDelegate runs before the callback is assigned. Until then waits for the list to
            // come back through that callback, so a test that gets past this point has the model
            // filled.
            GarageViewModel.Instance.InitDelegate();
            GarageViewModel.Instance._delegateOnReceiveCarInfosOK = list => got = list;
            CarSend.RequestCarList();
            Assert.True(Until(() => got != null));
        }

        [Fact]
        public void GarageShowsOwnedCarsThenTheOthersAndChangesTheDrivingCar()
        {
            // An end time one hour past the server clock makes 2011 a timed car rather than one
            // kept for good.
            int later = (int)UtilsEx.CulServerUtcTimeSecond() + 3600;
            Garage(Car(2001), Car(2011, later));
            var model = GarageViewModel.Instance;
            // The list puts 2011 before 2001 and ends with car 1, which was not sent. ShowCar is
            // still 2001, the driving car, and 2001 is the only car counted as kept for good.
            Assert.Equal(new[] { 2011, 2001, 1 }, model.AllCarVOList.ConvertAll(c => c.car_id));
            Assert.Equal(2001, model.ShowCar.car_id);
            Assert.Equal(1, RefitUtily.Instance.GetForeverCarCount());
            // OnChangeShowCar(false) moves the shown car from 2001 to 2011.
            model.OnChangeShowCar(false);
            Assert.Equal(2011, model.ShowCar.car_id);

            server.On(71, 33, req => new[] { GameServer.Pack(71, 34, "result", 0, "isHideTip", 1) });
            int result = -1;
            model._delegateOnReceiveDrivingCarChange = (r, hide) => result = r;
            model.RequestChangeDrivingCar(model.ShowCar.car_id);
            // The request carries the shown car's id as curr_car_id. Result 0 in the reply then
            // updates both the player's current car and the model's DrivingCar.
            Assert.Equal(2011, Sent(71, 33).GetField<int>("curr_car_id"));
            Assert.True(Until(() => result == 0));
            Assert.Equal(2011, Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id);
            Assert.Equal(2011, model.DrivingCar.car_id);
        }

        [Fact]
        public void AnotherPlayersCarsComeOneRequestAtATime()
        {
            Connect();
            // 71/45 answers with the ids in the order 2011, 2001. The 71/3 handler echoes each
            // requested car_id with car_power 2, and end time 5 for 2001 or 9 for any other car.
            server.On(71, 45, req => new[] { GameServer.Pack(71, 48, "count", 2, "car_ids", new List<int> { 2011, 2001 },
                "end_times", new List<int> { 0, 0 }, "stars", new List<int> { 0, 0 }, "car_hyuns", new List<int>()) });
            server.On(71, 3, req => new[] { GameServer.Pack(71, 4, "result", 0, "car_id", req.GetField<int>("car_id"),
                "end_time", req.GetField<int>("car_id") == 2001 ? 5 : 9, "car_power", 2, "hyun", new List<int>(), "chips", new List<NetPacket>()) });
            List<CarVO> cars = null;
            // Asking for player 77's cars sends otherPlayerId 77, and the callback fires once with
            // every car; a failed reply would give an empty list instead.
            RefitUtily.Instance.RequestCarList(77, (ok, list) => cars = ok ? list : new List<CarVO>());
            Assert.True(Until(() => cars != null));
            Assert.Equal(77, Sent(71, 45).GetField<int>("otherPlayerId"));
            // The cars come back as 2001, 2011, not in the order of the id list, with
            // maxSpeedLevel taken from car_power. One 71/3 was sent per car.
            Assert.Equal(new[] { 2001, 2011 }, cars.ConvertAll(c => c.car_id));
            Assert.Equal(2, (int)cars[0].maxSpeedLevel);
            Assert.Equal(2, server.Received.FindAll(p => p.protocolMain == 71 && p.protocolSub == 3).Count);
        }

        [Fact]
        public void RefitStarUpgradeAndCompoundChangeTheCars()
        {
            // Car 2001 starts at star 1 with an empty bag, so the first refit fails with an error
            // key and sends nothing.
            Garage(Car(2001, 0, 1));
            var model = GarageViewModel.Instance;
            string error = null;
            model.RequestRefitCar(ref error, DeviceType.GasRate, UpgradeType.Upgrade_Low);
            Assert.Equal("GarageScene_RefitPrefab_RefitPartNotEnough", error);
            // Once Bag holds items 2121 and 2101, the same refit passes the check and sends
            // strengthenType 4 for GasRate at Upgrade_Low.
            Bag(Item(1, 6, 2121, 1), Item(2, 6, 2101, 10));
            error = null;
            server.On(71, 11, req => new[] { GameServer.Pack(71, 12, "result", new List<int> { 0 }, "car_id", 2001, "car_gc_speed", 1) });
            bool refit = false;
            model._delegateOnRefitCar = (r, car, ok) => refit = ok;
            model.RequestRefitCar(ref error, DeviceType.GasRate, UpgradeType.Upgrade_Low);
            Assert.Null(error);
            Assert.Equal(4, Sent(71, 11).GetField<int>("strengthenType"));
            Assert.True(Until(() => refit));
            // The reply's car_gc_speed of 1 becomes the shown car's gasCollectionLevel.
            Assert.Equal(1, (int)model.ShowCar.gasCollectionLevel);

            // The first level-up attempt is refused with this error key. After the star goes to 2,
            // the call passing true is answered.
            model.RequestCarLevelUp(ref error);
            Assert.Equal("Garage_RefitRepack_CanNotCarUpgrade", error);
            server.On(71, 46, req => new[] { GameServer.Pack(71, 47, "result", 0, "car_id", 2001, "starLevel", 2) });
            // The third argument is sent as isTest, and the starLevel 2 in the 71/47 reply is
            // applied to the shown car.
            model.RequestStarLevelUp(2001, ref error, true);
            Assert.True(Sent(71, 46).GetField<bool>("isTest"));
            Assert.True(Until(() => model.ShowCar.starLevel == 2));

            // The 71/43 reply replaces old_car_id 2001 with 2002. The player's current car becomes
            // 2002, and 2002 takes 2001's place at the head of the list.
            server.On(71, 42, req => new[] { GameServer.Pack(71, 43, "result", 0, "old_car_id", 2001, "car_id", 2002, "starLevel", 0, "chips", new List<NetPacket>()) });
            int upgraded = -1;
            model._delegateOnCarUpgradeNormal = (r, car, old) => upgraded = car.car_id;
            model.RequestCarLevelUp(ref error, true);
            Assert.True(Until(() => upgraded == 2002));
            Assert.Equal(2002, Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id);
            Assert.Equal(new[] { 2002, 2011, 1 }, model.AllCarVOList.ConvertAll(c => c.car_id));

            server.On(71, 57, req => new[] { GameServer.Pack(71, 58, "result", 0, "car_id", req.GetField<int>("car_id"), "endTime", 0) });
            int unlocked = 0;
            model._delegateOnReceiveCarUnlock = (r, id) => unlocked = id;
            // Unlock is sent through CarSend rather than the model. The echoed car_id 2011 marks
            // that car as owned in allCarVODicById.
            CarSend.RequestCarUnlock(2011);
            Assert.True(Until(() => unlocked == 2011));
            Assert.True(model.allCarVODicById[2011].IsHave);
        }

        [Fact]
        public void PerformanceOfAPartLevelAddsItsBonus()
        {
            Garage(Car(2001));
            var car = GarageViewModel.Instance.ShowCar;
            float percent = 0, digit = 0;
            // For GasRate, level 0 gives a value of 280 and level 1 gives 355, a bonus of 75.
            // After the level 1 call, percent is 0.71.
            RefitUtily.Instance.GetPerformance(car, 0, DeviceType.GasRate, ref percent, ref digit);
            Assert.Equal(280f, digit);
            RefitUtily.Instance.GetPerformance(car, 1, DeviceType.GasRate, ref percent, ref digit);
            Assert.Equal(355f, digit);
            Assert.Equal(0.71f, percent, 3);
            // A null car resets digit to 0.
            RefitUtily.Instance.GetPerformance(null, 1, DeviceType.GasRate, ref percent, ref digit);
            Assert.Equal(0f, digit);
        }

        [Fact]
        public void TheStarterComesInTheCarListAndIsShown()
        {
            // Here the server sends car 1, so it is owned, and OnChangeShowCar(true) moves from
            // 2001 to it.
            Garage(Car(2001), Car(1));
            var model = GarageViewModel.Instance;
            Assert.True(model.allCarVODicById[1].IsHave);
            model.OnChangeShowCar(true);
            Assert.Equal(1, model.ShowCar.car_id);
        }

        [Fact]
        public void ANewCarNoticeAddsTheCar()
        {
            Garage(Car(2001));
            CarVO got = null;
            GarageViewModel.Instance._delegateOnReceiveNewCar = car => got = car;
            // An unrequested 71/10 push adds 2011 as owned, both in the model and in the player's
            // carList with maxSpeedLevel 1 from car_power. The shown car does not change.
            server.Push(GameServer.Pack(71, 10, "result", 0, "car_id", 2011, "end_time", 0, "car_power", 1, "hyun", new List<int>()));
            Assert.True(Until(() => got != null));
            Assert.True(GarageViewModel.Instance.allCarVODicById[2011].IsHave);
            Assert.Equal(2001, GarageViewModel.Instance.ShowCar.car_id);
            Assert.Equal(1, (int)Singleton<GlobalData>.Instance.PlayerInfo.carList.Find(c => c.car_id == 2011).maxSpeedLevel);
        }

        [Fact]
        public void ChipsUnlockOnATapAndListTheirLevels()
        {
            Garage(Car(2001));
            // 71/49 lists one chip, 2201 at level 2 in slot 1. 71/53 echoes the requested slot as
            // unlocked at level 1.
            server.On(71, 49, req => new[] { GameServer.Pack(71, 50, "car_id", 2001, "chipList", new List<NetPacket> {
                GameServer.Pack(0, 0, "chipId", 2201, "chipLevel", 2, "chipExp", 150, "chipSlot", 1) }) });
            server.On(71, 53, req => new[] { GameServer.Pack(71, 54, "result", 0, "car_id", 2001, "chipSlot", req.GetField<int>("chipSlot"), "chipLevel", 1) });
            var chips = Open("ResUIPrefabs/GarageScene/CarChipPrefab").GetComponentInChildren<CarChipsViewCtrl>();
            chips.Show(GarageViewModel.Instance.ShowCar);
            // Show alone sends no 71/53, so Until gives up and returns false.
            Assert.False(Until(() => server.Last(71, 53) != null));
            // Tapping ChipIcons[1] asks to unlock slot 2, so icon index n maps to slot n+1. The
            // chip for slot 2 is 2202.
            UICamera.Click(chips.ChipIcons[1].gameObject);
            Assert.Equal(2, Sent(71, 53).GetField<int>("chipSlot"));
            Assert.True(Until(() => Singleton<TechViewModel>.Instance.GetChipVo(2001, 2202).Level == 1));
            Assert.Equal(2, Singleton<TechViewModel>.Instance.GetChipVo(2001, 2201).Level);
            // The first chip's name label reads Boost, and the third icon is hidden.
            Assert.Equal("Boost", chips.transform.Find("Chip1/_gObjPerUnLockOrLevelUpState/Des/LabelName").GetComponent<UILabel>().text);
            Assert.False(chips.ChipIcons[2].gameObject.activeSelf);
        }

        [Fact]
        public void MaintainSpendsACardAndListsTheRecords()
        {
            int later = (int)UtilsEx.CulServerUtcTimeSecond() + 3600;
            Garage(Car(2001, later));
            var view = Open("ResUIPrefabs/GarageScene/CarMaintainPrefab").GetComponent<CarMaintainViewCtrl>();
            // With no maintain card in the bag, OnMaintainNormal shows the warning view and sends
            // nothing.
            view.OnMaintainNormal();
            Assert.True(view.gObjWarnView.activeSelf);
            Assert.Null(server.Last(71, 59));

            // With one 50026 in the bag, the normal count label reads x1 after UpdateCardCount.
            Bag(Item(1, 4, 50026, 1));
            view.UpdateCardCount();
            Assert.Equal("x1", view.labelCountNormal.text);
            server.On(71, 59, req => new[] { GameServer.Pack(71, 60, "result", 0, "carId", req.GetField<int>("carId"), "addHour", 0, "endTime", 0) });
            view.OnMaintainNormal();
            // The request names card 50026 as mcType and the car through carId. The reply's
            // endTime of 0 clears the shown car's end_time.
            Assert.Equal(50026, Sent(71, 59).GetField<int>("mcType"));
            Assert.True(Until(() => GarageViewModel.Instance.ShowCar.end_time == 0));

            // The record reply is a set of parallel lists, one record per index, so a single index
            // fills the record table with one item.
            server.On(71, 61, req => new[] { GameServer.Pack(71, 62, "carIds", new List<int> { 2001 }, "cardIds", new List<int> { 50026 },
                "mcTypes", new List<int> { 1 }, "addHours", new List<int> { 0 }, "times", new List<int> { later }) });
            view.OnShowRecordView();
            Assert.True(Until(() => view.wrapTableRecord.ItemCount == 1));
        }

        [Fact]
        public void SuitPartsComeWithTheCarAndEquipAnswers()
        {
            var car = Car(2001);
            // The first suit slot holds part 2311 instead of zero.
            car.SetField("hyun", new List<int> { 2311, 0, 0, 0, 0 });
            Garage(car);
            var shown = GarageViewModel.Instance.ShowCar;
            // The shown car keeps the equipped ids as sent, lists the suit ids 2301 and 2302, and
            // has its first two slots open.
            Assert.Equal(new[] { 2311, 0, 0, 0, 0 }, shown.equipSuitPartIds);
            Assert.Equal(new[] { 2301, 2302 }, shown.AllSuitIds);
            Assert.Equal(new[] { true, true, false, false, false }, shown.SuitPartOpen);

            int equipped = -1;
            // isNeedUpdateSourceBook is cleared first, so the final assert shows the 71/66 push
            // set it again. rtCode 0 passes itemId 2312 to the callback; a nonzero code would make
            // it -2.
            GarageViewModel.Instance.isNeedUpdateSourceBook = false;
            GarageViewModel.Instance.callbackOfEquipSuitPart = (r, id) => equipped = r == 0 ? id : -2;
            server.Push(GameServer.Pack(71, 66, "rtCode", 0, "itemId", 2312));
            Assert.True(Until(() => equipped == 2312));
            Assert.True(GarageViewModel.Instance.isNeedUpdateSourceBook);
        }

        [Fact]
        public void CarViewDataComesBackOnTheCarsClone()
        {
            // Builds a car with Seat directly under it and FL under Wheels, fills CarView and its
            // carModel, and saves the view as JSON. The JSON keeps the wheel as the path Wheels/FL
            // from the car root.
            var car = new GameObject("Car7");
            var human = new GameObject("Seat").transform;
            human.parent = car.transform;
            var wheel = new GameObject("FL").transform;
            wheel.parent = new GameObject("Wheels").transform;
            wheel.parent.parent = car.transform;
            var view = car.AddComponent<CarView>();
            view.Human = human;
            human.localPosition = new Vector3(0, 0.5f, -0.25f);
            view.frontWheels = new[] { wheel };
            view.CarRenders = new Renderer[0];
            view.CarLightAnchors = new[] { new CarLogic.EffectAnchor { Position = new Vector3(1, 2, 3) } };
            view.carModel.Gravity = 9.5f;
            view.carModel.NumberOfGears = 5;
            view.carModel.SteerCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.5f));
            var json = CarViewData.ConvertToJson(new CarViewData(view));

            // As BaseGenerate makes a car: the data registered under the asset's name, then its clone's CarView.
            var clone = UnityEngine.Object.Instantiate(car);
            // The clone's own CarView is removed, so the CarView added after AddData takes its
            // data from the entry registered as Car7 and binds the clone's transforms.
            clone.name = "Car7(Clone)";
            UnityEngine.Object.DestroyImmediate(clone.GetComponent<CarView>());
            CarViewDataManager.AddData("Car7", CarViewData.CreateFromJson(json));
            var copy = clone.AddComponent<CarView>();
            Assert.Equal("Wheels/FL", CarViewDataManager.GetCarViewData("Car7").FrontWheels[0]);
            // Same, not Equal: the wheel and seat references must point into the clone, not into
            // the original car.
            Assert.Same(clone.transform.Find("Wheels/FL"), copy.frontWheels[0]);
            Assert.Same(clone.transform.Find("Seat"), copy.Human);
            Assert.Equal(new Vector3(0, 0.5f, -0.25f), copy.Human.localPosition);
            Assert.Equal(new Vector3(1, 2, 3), copy.CarLightAnchors[0].Position);
            Assert.Equal(9.5f, (float)copy.carModel.Gravity);
            Assert.Equal(5, copy.carModel.NumberOfGears);
            Assert.Equal(0.5f, copy.carModel.SteerCurve.Evaluate(1));
        }

        [Fact]
        public void CarViewDataSavedWithDotDecimalsLoadsUnderACommaCulture()
        {
            var car = new GameObject("Car8");
            var view = car.AddComponent<CarView>();
            view.Human = new GameObject("Seat").transform;
            view.Human.parent = car.transform;
            view.Human.localPosition = new Vector3(0, 0.5f, 0);
            view.CarRenders = new Renderer[0];
            view.carModel.Gravity = 9.5f;
            view.carModel.SteerCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.5f));
            // The JSON is written under the invariant culture, so with dot decimals. It is read
            // back under a culture whose decimal separator is a comma and whose group separator is
            // a dot, and must still give 9.5, 0.5 and the curve's 0.5. The finally restores the
            // culture for later tests.
            var culture = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            try
            {
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                var json = CarViewData.ConvertToJson(new CarViewData(view));
                CultureInfo.CurrentCulture = comma;
                CarViewData.CreateFromJson(json).GetData(view);
            }
            finally { CultureInfo.CurrentCulture = culture; }
            Assert.Equal(9.5f, view.carModel.Gravity);
            Assert.Equal(new Vector3(0, 0.5f, 0), view.Human.localPosition);
            Assert.Equal(0.5f, view.carModel.SteerCurve.Evaluate(1));
        }

        static Transform Part(Transform car, string name, Texture2D tex)
        {
            var part = new GameObject(name);
            part.transform.parent = car;
            // Each part gets a one-vertex mesh with uv (0,0) and a material whose _MainTex is tex.
            // The part's name suffix, such as _CC or _SS, makes up the combined object's name
            // below.
            part.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { Vector3.zero }, uv = new[] { Vector2.zero } };
            var mat = new Material((Shader)null);
            mat.SetTexture("_MainTex", tex);
            part.AddComponent<MeshRenderer>().sharedMaterial = mat;
            return part.transform;
        }

        [Fact]
        public void CarPartsSharingATextureGetItsAtlasCell()
        {
            var car = new GameObject("Car").transform;
            var a = new Texture2D(4, 4) { name = "a" };
            var b = new Texture2D(4, 4) { name = "b" };
            // Parts on a (CC), a (SS) and b (CC) combine into _CC_SS_CC. The two parts on a share
            // one cell, so both map to (0,0.5), and b's offset of 4 out of 8 gives u 0.5.
            MeshCombiner.CombineMeshForCar(new[] { Part(car, "car_1_CC", a), Part(car, "car_2_SS", a), Part(car, "car_3_CC", b) });
            // a is laid out at (0,0) and b at (4,0) of an 8x8 atlas.
            Assert.Equal(new[] { new Vector2(0, 0.5f), new Vector2(0, 0.5f), new Vector2(0.5f, 0.5f) }, car.Find("_CC_SS_CC").GetComponent<MeshFilter>().mesh.uv);
        }

        [Fact]
        public void ASingleWideTextureKeepsItsWholeWidthInTheAtlas()
        {
            var car = new GameObject("Car").transform;
            var part = Part(car, "car_1_CC", new Texture2D(8, 4) { name = "a" });
            part.GetComponent<MeshFilter>().mesh.uv = new[] { Vector2.one };
            MeshCombiner.CombineMeshForCar(new[] { part });
            // The single 8x4 texture spans the whole atlas width, so the uv (1,1) stays (1,1).
            Assert.Equal(new[] { Vector2.one }, car.Find("_CC").GetComponent<MeshFilter>().mesh.uv);
        }

        [Fact]
        public void CarPartsWithoutAMainOrALimitTextureAreStillCombined()
        {
            var car = new GameObject("Car").transform;
            var a = new Texture2D(4, 4) { name = "a" };
            MeshCombiner.CombineMeshForCar(new[] { Part(car, "car_1_MB", a), Part(car, "car_2_CC", a), Part(car, "car_3_SS", null) });
            // The MB part has no limit texture and the SS part no main texture; both groups combine.
            Assert.NotNull(car.Find("_MB"));
            // The MB part forms its own group _MB, while the CC part and the SS part without a
            // texture join as _CC_SS.
            Assert.NotNull(car.Find("_CC_SS"));
        }

        [Fact]
        public void EachSubmeshOfACharacterGetsItsOwnAtlasCell()
        {
            var one = new Mesh { vertices = new[] { Vector3.zero }, uv = new[] { Vector2.zero }, triangles = new[] { 0, 0, 0 } };
            var asset = new Mesh();
            // The asset gets two submeshes, each one triangle over its own copy of the vertex, so
            // triangle index 3 is the first index of the second submesh.
            asset.CombineMeshes(new[] { new CombineInstance { mesh = one }, new CombineInstance { mesh = one } }, false, false);
            var root = new GameObject("Driver");
            var skin = root.AddComponent<SkinnedMeshRenderer>();
            skin.sharedMesh = asset;
            var a = new Material((Shader)null) { mainTexture = new Texture2D(4, 4) { name = "a" } };
            var b = new Material((Shader)null) { mainTexture = new Texture2D(4, 4) { name = "b" } };
            skin.sharedMaterials = new[] { a, b };
            MeshCombiner.CombineSkinnedMesh(root, new List<GameObject> { root }, new List<Transform>());
            Vector2[] uv = skin.sharedMesh.uv;
            int[] tri = skin.sharedMesh.triangles;
            // After combining, the first submesh's vertex maps to a's cell (0,0.5) and the
            // second's to b's cell (0.5,0.5).
            Assert.Equal(new Vector2(0, 0.5f), uv[tri[0]]);
            Assert.Equal(new Vector2(0.5f, 0.5f), uv[tri[3]]);
            // The asset's uv stays zero, so the renderer now holds a new mesh and the shared asset
            // is left unedited.
            Assert.Equal(new[] { Vector2.zero, Vector2.zero }, asset.uv);
        }

        [Fact]
        public void AKeptShotCameraGivesWayToTheNextShot()
        {
            ResetSingleton<ScreenShot>();
            // Two ShowerTexture calls in a row, then one frame: only one camera named CameraShow
            // may remain.
            Singleton<ScreenShot>.Instance.ShowerTexture(null);
            Singleton<ScreenShot>.Instance.ShowerTexture(null);
            Player.RunFrame();
            Assert.Single(Camera.allCameras, c => c.name == "CameraShow");
        }

        [Fact]
        public void CarItemConfigSendsBothGasCurves()
        {
            Connect();
            // Only the gasDmv curve is set on 2001's config. The other curve is sent as
            // (0,1)(1,1), and each curve is written as (time,value) pairs with a dot decimal, as
            // in 0.5.
            CarItemConfig.GetInstance().GetCarConfigInfoByCarId(2001).m_gasFactorDmvCurve = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 2));
            var view = new GameObject("Car").AddComponent<CarView>();
            view.CarId = 2001;
            new GlobalManager().SendCarItemConfig(view);
            var sent = Sent(80, 17);
            Assert.Equal("(0,1)(1,1)", sent.GetField<string>("gasDfsCurve"));
            Assert.Equal("(0,0.5)(1,2)", sent.GetField<string>("gasDmvCurve"));
        }
    }
}
