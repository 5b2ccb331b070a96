/*
 * Sends level start, complete and fail events through Unity Analytics, plus a custom selected_gun
 * event carrying the gun name, and logs each call's result to the console. Awake publishes the
 * component as Instance so other managers can report through it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace Com.LorraRel.HitGun
{
    public class AnalyticsManager : MonoBehaviour
    {
        public static AnalyticsManager Instance = null;

        void Awake()
        {
            Instance = this;
        }

        public void ReportLevelStart(int level)
        {
            // The level number is passed on as given; GameManager sends 1-based values.
            Debug.Log("LEVEL " + level + " START REPORT RESULT: " + AnalyticsEvent.LevelStart(level));
        }

        public void ReportLevelComplete(int level)
        {
            Debug.Log("LEVEL " + level + " COMPLETE REPORT RESULT: " + AnalyticsEvent.LevelComplete(level));
        }

        public void ReportLevelFail(int level)
        {
            Debug.Log("LEVEL " + level + " FAIL REPORT RESULT: " + AnalyticsEvent.LevelFail(level));
        }

        public void ReportSelectedGun(string gunName)
        {
            // The event carries a single parameter, keyed gun_name.
            var param = new Dictionary<string, object>();
            param.Add("gun_name", gunName);

            var eventName = "selected_gun";
            var result = Analytics.CustomEvent(eventName, param);
            Debug.Log("GUN " + gunName + " SELECTED REPORT RESULT: " + result);
        }
    }
}
