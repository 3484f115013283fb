/*
 * Serializable settings for an ad request. The flags default to false, there is no content rating,
 * keywords is null and appVolume is 100. toString renders the public fields as JSON.
 */
using System;
using UnityEngine;

namespace admob {
    /// <summary>
    /// 广告请求属性类
    /// 可以设置广告是否是专门给孩子使用的等
    /// </summary>
    [Serializable]
    public class AdProperties {
        public bool isForChildDirectedTreatment = false;
        public bool isUnderAgeOfConsent = false;
        public bool isAppMuted = false;
        public bool isTesting = false;
        public bool nonPersonalizedAdsOnly = false;

        public string maxAdContentRating = null;
        public string[] keywords;

        public int appVolume = 100;

        /// <summary>
        /// 打印对象
        /// </summary>
        /// <returns>string</returns>
        public string toString() {
            // JsonUtility serializes the public fields, so every field above appears in the
            // output.
            return JsonUtility.ToJson(this);
        }
    }
}
