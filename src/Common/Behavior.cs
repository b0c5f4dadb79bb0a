using System;
using System.Collections.Generic;
using System.Threading;
using Client;

namespace Common
{
    public delegate void GetNewHostsHandler(List<string> newhosts);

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

        // 在后台线程上触发；第一次订阅时开始查询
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
