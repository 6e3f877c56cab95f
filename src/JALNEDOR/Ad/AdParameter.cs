/*
 * One entry of the ad configuration (/Ad/GetAdList or the inspector defaults): which ad unit may
 * serve a placement, how often, and for which device language.
 */
using System;
using UnityEngine;

namespace JALNEDOR.Ad
{
    [Serializable]
    public class AdParameter
    {
        public bool active;
        public int spot;        //広告枠
        public float percent;   //表示率 (0-100)
        public string language; //SystemLanguageの名前。空なら全言語
        public AdId adId;

        public bool JudgeLanguage()
        {
            return string.IsNullOrEmpty(language) || language == Application.systemLanguage.ToString();
        }
    }
}
