/*
 * Helpers for showing cars and player models. They strip a car object down to its looks, build the
 * clothes list for a suit preview from the suit table plus the player's default clothes, and force
 * one render queue on every renderer under an object.
 */
using UnityEngine;
using CarRaceGlobal;
using AdditionalMethod;

/// <summary>
/// 各种工具类或函数
/// </summary>
namespace AdditionalMethod
{
    public static class VariousUtils
    {
        /// <summary>
        /// 删除车上多余的组件
        /// </summary>
        /// <param name="car">车对应的 gameObject</param>
        public static void SimpleCar(GameObject car)
        {
            // Each RemoveChildren call destroys every direct child with that name at once. After
            // that, the AudioSource and CharacterController components on the car object itself
            // are removed.
            ExtensioMethods.RemoveChildren(car.transform, "CarShadow");
            ExtensioMethods.RemoveChildren(car.transform, "BodyColliders");
            ExtensioMethods.RemoveChildren(car.transform, "WheelColliders");
            ExtensioMethods.RemoveComponents<AudioSource>(car);
            ExtensioMethods.RemoveComponents<CharacterController>(car);
        }


        /// <summary>
        /// 得到摆模特动画的服装数据
        /// </summary>
        /// <param name="suitId">服装ID</param>
        /// <returns></returns>
        public static string[] GetPlayerSuitPreview(int sex,int suitId)
        {
            // Picks the default clothes set by sex. The loop below uses it to fill the suit's
            // empty slots.
            string[] defaultData = null;
            if (sex == (int)EmDefine.PlayerSex.MALE)
            {
                defaultData = GlobalData.Instance.PlayerInfo.MaleDefaultClothes;
            }
            else if (sex == (int)EmDefine.PlayerSex.FEMALE)
            {
                defaultData = GlobalData.Instance.PlayerInfo.FemaleDefaultClothes;
            }
            string[] boxData = BoxConfig.Instance.GetClothesBoxStr(suitId);
            if (boxData == null)
            {
                D.LogError("套装表中不存在ID为" + suitId + "的套装");
                return null;
            }
            // Only the first COLOR_TOTAL_CNT slots are checked. An empty or null slot takes the
            // default at the same index, so an empty slot 2 in the suit takes slot 2 of the
            // default set. The array from GetClothesBoxStr is filled in and returned as it is.
            for (int i = 0; i < (int)EmDefine.ClothesConfigIndex.COLOR_TOTAL_CNT; ++i)
            {
                if (string.IsNullOrEmpty(boxData[i]))
                {
                    boxData[i] = defaultData[i];
                }
            }
            return boxData;
        }

        public static void SetRenderQueue(GameObject obj,int queue)
        {
            // Inactive children are skipped because includeInactive is not passed.
            // Renderer.material gives each renderer its own material instance, so the new queue
            // does not change the shared material.
            Renderer[] rs = obj.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rs)
            {
                r.material.renderQueue = queue;
            }
            
        }
    }
}
