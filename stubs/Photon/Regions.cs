// Stand-in for PUN classic's region types (CloudRegionCode, Region, PhotonPingManager): the one region is on this
// machine, so its ping is measured as 0 ms.
using System.Collections;

public enum CloudRegionCode
{
    eu = 0,
    none = 4
}

public class Region
{
    public CloudRegionCode Code;
    public int Ping;
}

public class PhotonPingManager
{
    /// <summary>A coroutine: waits a frame, then stores the region's ping.</summary>
    public IEnumerator PingSocket(Region region)
    {
        yield return null;
        region.Ping = 0;
    }
}
