/*
 * Static helpers for two once-per-day gates and two one-minute countdowns. Each day gate stores
 * the last claim day in PlayerPrefs as the current culture's short date string, and reports a new
 * day whenever today's string differs from the stored one; the title gate and the reward gate use
 * separate keys. Each countdown is an in-memory target time set 60 seconds ahead and read back as
 * whole seconds remaining, so it is lost on restart.
 */
using System;
using UnityEngine;


    /// <summary>
    /// 挂在gameManager，时间管理，还有是否为下一天
    /// </summary>
    public class TimeManage : MonoBehaviour {

        /// <summary>
        /// 时间计数器
        /// </summary>
        private static DateTime mTitleTargetTime = DateTime.Now;     

        /// <summary>
        /// 领奖时间计数器
        /// </summary>
        private static DateTime mTargetTime = DateTime.Now;
   
        // Use this for initialization
        void Start ()
        {

        }
	
        // Update is called once per frame
        void Update ()
        {

        }

    	#region 称号
    
        //last Title time 
        public static string lastTitleReceiveDay
        {
            get{
                // A fixed fallback string is returned when the key was never written, so the first
                // check compares today against that fallback.
                return PlayerPrefs.GetString("lastTitleReceiveDay", "09/19/1999");
            }

            set{
                PlayerPrefs.SetString("lastTitleReceiveDay", value);
            }
        }

        public static void SignTitleNow()
        {
            lastTitleReceiveDay = GetDate();
        }

        public static bool CheckTitleReceiveEnable()
        {
            string currentDay = GetDate();
            // The comparison is plain string inequality, so any change in the stored text counts
            // as a new day, including a change in the culture's date format.
            if (currentDay != lastTitleReceiveDay)
            {
                Debug.Log("lastTitleReceiveDay" + lastTitleReceiveDay);
                return true;
            }
            return false;
        }

        public static int TitleLeftTime()
        {
            // The result is truncated toward zero: 59.7 seconds left returns 59. Before
            // SetTitleMinuteTargetTime is first called, the target is the time the class was
            // loaded, so this returns 0.
            if (mTitleTargetTime >= DateTime.Now)
                return (int)(mTitleTargetTime - DateTime.Now).TotalSeconds;
            else
                return 0;
        }

        public static void SetTitleMinuteTargetTime()
        {
            mTitleTargetTime = DateTime.Now.AddSeconds(60);
        }

        #endregion

        #region 原野

        // 保存日期
        public static string lastReceiveDay
        {
            get
            {
                return PlayerPrefs.GetString("lastReceiveDay", "09/19/1999");
            }

            set
            {
                PlayerPrefs.SetString("lastReceiveDay", value);
            }
        }

        public static string GetDate()
        {
            // DateTime.Today drops the time of day, and the "d" format follows the current
            // culture.
            return System.DateTime.Today.ToString("d");
        }

        /// <summary>
        /// 记录自然日
        /// </summary>
        public static void SignNow()
        {
            lastReceiveDay = GetDate();
        }

        /// <summary>
        /// 检查是否已经跨天
        /// </summary>
        public static bool CheckReceiveEnable()
        {
            string currentDay = GetDate();
            if (currentDay != lastReceiveDay)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获得剩余时间
        /// </summary>
        public static int LeftTime()
        {
            // Works like TitleLeftTime, but on the separate reward target that SetMinuteTargetTime
            // sets.
            if (mTargetTime >= DateTime.Now)
                return (int)(mTargetTime - DateTime.Now).TotalSeconds;
            else
                return 0;
        }

        /// <summary>
        /// 定义至目标时间为1分钟
        /// </summary>
        public static void SetMinuteTargetTime()
        {

            mTargetTime = DateTime.Now.AddSeconds(60);
        }

        #endregion
}
