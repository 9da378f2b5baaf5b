/*
 * Static helpers that share buffers and caches across all callers. The physics queries write into
 * fixed arrays and store a count that is read back with a separate getter. Float comparison uses
 * an adjustable tolerance. Strings and WaitForSeconds objects are cached per value. The Range
 * methods take "random" numbers in order from a fixed table rather than from Unity's generator, so
 * sequences repeat once the table wraps.
 */
using UnityEngine;
using System.Collections.Generic;

public class MathUtils
{
    #region OverlapSphere, hit ray
    /// <summary>
    /// Shared result buffer for OverlapSphere, holding up to 256 colliders. Each call overwrites
    /// it, and entries past the last count can be left over from earlier, larger queries.
    /// </summary>
    private static Collider[] _colsRecycle = new Collider[256];
    private static int _colsCount;
    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
    {
        _colsCount = Physics.OverlapSphereNonAlloc(position, radius, _colsRecycle, layerMask);
        // Callers must read only the first GetLastOverlapSphereCount() entries, and must do so
        // before the next OverlapSphere call replaces them.
        return _colsRecycle;
    }

    public static int GetLastOverlapSphereCount()
    {
        return _colsCount;
    }

    private static RaycastHit[] _hitsRecycle = new RaycastHit[256];
    private static int _hitsCount;
    public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
    {
        // Follows the same pattern as OverlapSphere: the hits go into the shared 256-slot array
        // and the valid length is kept in _hitsCount for GetLastSphereCastAllCount. The direction
        // is normalized here, so callers may pass any non-zero length.
        _hitsCount = Physics.SphereCastNonAlloc(origin, radius, direction.normalized, _hitsRecycle, maxDistance, layerMask);

        return _hitsRecycle;
    }

    public static int GetLastSphereCastAllCount()
    {
        return _hitsCount;
    }
    #endregion

    #region Compare float
    /// <summary>
    /// Tolerance used by CompareFloat. At the default of 0 the comparison is exact. It is public
    /// and static, so changing it affects every caller.
    /// </summary>
    public static float compareRange = 0f;
    /// <summary>
    /// Returns -1, 1 or 0 for less than, greater than or within compareRange. For example, with
    /// compareRange 0.01, comparing 1.005 with 1 gives 0, and comparing 1.02 with 1 gives 1.
    /// </summary>
    public static int CompareFloat(float x1, float x2)
    {
        if (x1 < x2 - compareRange)
        {
            return -1;
        }
        else if (x1 > x2 + compareRange)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
    #endregion

    #region Round
    /// <summary>
    /// Rounds the absolute value, so the sign is lost: -2.6 gives 3.
    /// </summary>
    public static float Round(float x)
    {
        return Mathf.Round(Mathf.Abs(x));
    }
    #endregion

    #region Cached stuff
    private static Dictionary<int, string> _intStrings = new Dictionary<int, string>();
    /// <summary>
    /// Each distinct int is converted once and then reused, which avoids a new string per call. The
    /// dictionary grows with every new number and is never cleared.
    /// </summary>
    public static string GetIntString(int number)
    {
        if (!_intStrings.ContainsKey(number))
        {
            _intStrings[number] = number.ToString();
        }
        return _intStrings[number];
    }

    private static Dictionary<float, WaitForSeconds> _waitForSeconds = new Dictionary<float, WaitForSeconds>();
    /// <summary>
    /// Caches by exact float key, so 0.5f and 0.50001f create separate WaitForSeconds objects. The
    /// same instance is returned to every coroutine that asks for that time.
    /// </summary>
    public static WaitForSeconds GetWaitForSeconds(float time)
    {
        if (!_waitForSeconds.ContainsKey(time))
        {
            _waitForSeconds[time] = new WaitForSeconds(time);
        }
        return _waitForSeconds[time];
    }


    #endregion

    #region Specific Range random
    //Specific Recycle random, just for game optimization   
    private static float[] newRandNums = new float[]{   Random.value,Random.value,Random.value,Random.value,Random.value,Random.value,Random.value,Random.value,Random.value,Random.value,
                                                        Random.value,Random.value,Random.value,Random.value,Random.value,Random.value,Random.value,Random.value,Random.value,Random.value,
                                                        Random.value,Random.value,Random.value,Random.value,Random.value,Random.value,Random.value,Random.value,Random.value};
    //Replace value array 
    private static float[] preRandNums = new float[] { 0.4990874f, 0.7951009f, 0.3266661f, 0.7477114f, 0.09882356f, 0.959511f, 0.7675625f, 0.2184329f, 0.6244175f, 0.7175799f, 0.6337681f, 0.4160122f, 0.03258992f, 0.6147377f, 0.9691029f, 0.7335668f, 0.9754559f, 0.4770085f, 0.7754773f, 0.066131f, 0.5038869f, 0.2216261f, 0.8815224f, 0.1702693f, 0.7222417f, 0.423197f, 0.1397003f, 0.6826487f, 0.3640225f, 0.06372143f, 0.07874597f, 0.6303166f, 0.6555724f, 0.5129394f, 0.1779196f, 0.4566565f, 0.5763213f, 0.1402488f, 0.6680253f, 0.9417644f, 0.8678758f, 0.9807663f, 0.9497352f, 0.761665f, 0.5216145f, 0.0006433726f, 0.9042348f, 0.161506f, 0.8013048f, 0.4421162f, 0.5159835f, 0.2344705f, 0.7134185f, 0.9169059f, 0.907388f, 0.2831608f, 0.271605f, 0.4169062f, 0.8930351f, 0.7362557f, 0.1797084f, 0.9557745f, 0.877637f, 0.4278216f, 0.3646405f, 0.8646032f, 0.988112f, 0.5961491f, 0.7296317f, 0.4920943f, 0.1386266f, 0.3182713f, 0.0214231f, 0.5243989f, 0.5498183f, 0.3749316f, 0.814963f, 0.8196f, 0.7012436f, 0.07811321f, 0.7729808f, 0.9025701f, 0.9517412f, 0.731829f, 0.4409676f, 0.5657189f, 0.1244905f, 0.3545608f, 0.7417985f, 0.3009596f, 0.6580091f, 0.09401836f, 0.16175f, 0.8044862f, 0.7531214f, 0.1279507f, 0.05233277f, 0.7527229f, 0.6426732f, 0.2323121f, 0.5168411f, 0.6923791f, 0.6357648f, 0.5711904f, 0.7506614f, 0.9081184f, 0.2458366f, 0.3312102f, 0.7575641f, 0.813166f, 0.4675831f, 0.9638684f, 0.4108832f, 0.3891777f, 0.8235159f, 0.9390292f, 0.8406112f, 0.02564168f, 0.4142788f, 0.5859557f, 0.2116057f, 0.9401823f, 0.9136308f, 0.6597343f, 0.9842147f, 0.2248786f, 0.281894f, 0.5692235f, 0.1949994f, 0.1670976f, 0.583131f, 0.9748188f, 0.3474468f, 0.9741042f, 0.7942405f, 0.9012163f, 0.334305f, 0.5735038f, 0.4858095f, 0.2632475f, 0.2113627f, 0.343375f, 0.4183986f, 0.1624423f, 0.7602198f, 0.2895636f, 0.4447821f, 0.5296957f, 0.3695135f, 0.985958f, 0.3158685f, 0.6331864f, 0.8420657f, 0.02696205f, 0.9435971f, 0.8942007f, 0.5389045f, 0.08132447f, 0.8096505f, 0.963223f, 0.009182454f, 0.05576552f, 0.9602568f, 0.9461708f, 0.09350873f, 0.9395316f, 0.5045775f, 0.8044546f, 0.1332017f, 0.3924151f, 0.7127044f, 0.9146924f, 0.09372426f, 0.406114f, 0.556356f, 0.8327645f, 0.8512166f, 0.1739532f, 0.4528353f, 0.8084079f, 0.3173715f, 0.2433683f, 0.4010751f, 0.4555734f, 0.4302287f, 0.9501041f, 0.7438791f, 0.3407058f, 0.8507797f, 0.1283085f, 0.08460439f, 0.6635374f, 0.6875305f, 0.8809704f, 0.3139898f, 0.2479812f, 0.7500322f, 0.3764859f, 0.1620711f, 0.5523416f, 0.6308324f, 0.3103189f, 0.3326943f, 0.9145741f, 0.4324707f, 0.1015077f, 0.5738282f, 0.3639833f, 0.7712256f, 0.1259082f, 0.9120742f, 0.978305f, 0.9960238f, 0.558848f, 0.1482556f, 0.2745029f, 0.9641443f, 0.4207067f, 0.5050566f, 0.5735295f, 0.6173819f, 0.4730474f, 0.5497563f, 0.253111f, 0.4956681f, 0.1263675f, 0.1374847f, 0.999608f, 0.3423537f, 0.3240911f, 0.4835945f, 0.03734863f, 0.05877698f, 0.934395f, 0.6000927f, 0.4640439f, 0.4595702f, 0.7999687f, 0.8607916f, 0.7153102f, 0.781094f, 0.3177963f, 0.5803468f, 0.1967739f, 0.05829144f, 0.4100944f, 0.3075335f, 0.4336894f, 0.3638909f, 0.4094567f, 0.4874738f, 0.3075042f, 0.5599501f, 0.9744029f, 0.4853148f, 0.6718135f, 0.07721556f, 0.7126132f, 0.3878191f, 0.6922562f, 0.09313334f, 0.3005153f, 0.2408523f, 0.9635512f, 0.4122544f, 0.2770825f, 0.9684401f, 0.07700647f, 0.4615665f, 0.4211078f, 0.6714268f, 0.04811669f, 0.3694601f, 0.9668226f, 0.5506412f, 0.9495156f, 0.03836108f, 0.08968676f, 0.8421823f, 0.2636363f, 0.9507862f, 0.4909337f, 0.6415102f, 0.5847483f, 0.3937147f, 0.01089716f, 0.0454712f, 0.3771459f, 0.5215412f, 0.251742f, 0.5915815f, 0.4549736f, 0.8599583f, 0.4934582f, 0.1142565f, 0.6755661f, 0.2261036f, 0.5246915f, 0.3701188f, 0.7660365f, 0.6040384f, 0.2600954f, 0.174816f, 0.3799576f, 0.1651741f, 0.03902567f, 0.6829086f, 0.3311671f, 0.1211294f, 0.05321015f, 0.4831737f, 0.226246f, 0.3806515f, 0.6343678f, 0.5822685f, 0.06111754f, 0.5782483f, 0.3730554f, 0.5475907f, 0.3056529f, 0.09502365f, 0.1442517f, 0.5369617f, 0.9684998f, 0.03058887f, 0.02742184f, 0.8899543f, 0.5362511f, 0.224526f, 0.2950652f, 0.6774332f, 0.0416689f, 0.3922312f, 0.1787836f, 0.2240405f, 0.566809f, 0.7437428f, 0.6941269f, 0.1515556f, 0.6628916f, 0.5550765f, 0.3823367f, 0.1624913f, 0.6292999f, 0.8347483f, 0.1941645f, 0.115678f, 0.2524894f };

    /// <summary>
    /// Starts at a random position in the table so that different runs begin at different points in
    /// the sequence.
    /// </summary>
    private static int randIndex = Random.Range(0, preRandNums.Length);
    /// <summary>
    /// Range reads from this array, which refers to the fixed preRandNums table and not to
    /// newRandNums.
    /// </summary>
    private static float[] randNums = preRandNums;

    /// <summary>
    /// Range(0f, 1f) reduces to the table entry itself, because min is 0 and the scale is 1.
    /// </summary>
    public static float value
    {
        get
        {
            return Range(0f, 1f);
        }
    }

    /// <summary>
    /// Each call consumes one table entry and advances randIndex. Equal bounds return min without
    /// consuming one. For example, min 2, max 4 and an entry of 0.25 give 2 + 0.25 × 2 = 2.5.
    /// </summary>
    public static float Range(float min, float max)
    {
        if (min == max)
        {
            return min;
        }
        // The index wraps to 0 here, before the read, so the post-increment on the next line may
        // leave randIndex one past the end until the following call.
        randIndex = randIndex >= randNums.Length ? 0 : randIndex;

        return min + randNums[randIndex++] * (max - min);
    }

    /// <summary>
    /// Treats max as exclusive through clamping instead of truncation.
    /// </summary>
    public static int Range(int min, int max)
    {
        if (min == max)
        {
            return min;
        }
        randIndex = randIndex >= randNums.Length ? 0 : randIndex;

        // Scaling uses RoundToInt, so values near the top round up to max. For example, min 0, max
        // 10 and an entry of 0.97 give 9.7, which rounds to 10.
        int result = Mathf.RoundToInt(min + randNums[randIndex++] * (max - min));

        // The clamps pull results back into [min, max-1], so the 10 from the example above becomes
        // 9.
        result = result < max ? result : max - 1;
        result = result < min ? min : result;

        return result;
    }

    /// <summary>
    /// Prints newRandNums as comma-separated literals ending in "f, ", in the same form as the
    /// preRandNums table.
    /// </summary>
    public static void LogRandNums()
    {
        string temp = string.Empty;
        for (int i = 0; i < newRandNums.Length; i++)
        {
            temp += newRandNums[i] + "f, ";
        }
        Debug.Log(temp);
    }
    #endregion
}
