// Stand-in of the Unity Ads SDK's ShowOptions (ads stand-in).
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }
}
