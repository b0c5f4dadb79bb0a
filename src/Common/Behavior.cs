using System;
using System.Collections.Generic;
using System.Threading;
using Client;

namespace Common
{
    public delegate void GetNewHostsHandler(List<string> newhosts);

    /// <summary>
    /// 程序的后台行为：向更新服务器查询更新服务器列表
    /// </summary>
    public class Behavior
    {
        private static readonly object locker = new object();
        private static Behavior instance;

        public static Behavior Instance
        {
            get
            {
                lock (locker)
                {
                    return instance ?? (instance = new Behavior());
                }
            }
        }

        private GetNewHostsHandler onGetNewHosts;
        private bool lookupStarted;

        private Behavior()
        {
        }

        /// <summary>
        /// 得到更新服务器列表时发生（在后台线程上）。第一次订阅时开始查询，
        /// 只有配置了 GetLocationAction 时才查询
        /// </summary>
        public event GetNewHostsHandler OnGetNewHosts
        {
            add
            {
                lock (locker)
                {
                    onGetNewHosts += value;
                    if (!lookupStarted && !string.IsNullOrEmpty(Config.GetValue("GetLocationAction")))
                    {
                        lookupStarted = true;
                        new Thread(GetNewHosts) { IsBackground = true }.Start();
                    }
                }
            }
            remove
            {
                lock (locker)
                {
                    onGetNewHosts -= value;
                }
            }
        }

        private void GetNewHosts()
        {
            try
            {
                List<string> hosts = CustomConfig.UpdateHosts;
                GetNewHostsHandler handler;
                lock (locker)
                {
                    handler = onGetNewHosts;
                }
                if (handler != null)
                    handler(hosts);
            }
            catch (Exception ex)
            {
                GlobalException.CatchException(ex);
            }
        }
    }
}
