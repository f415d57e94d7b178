/*
 * Gathers static helpers used across the game: logging gated by per-category debug flags, random
 * numbers from one shared System.Random, resource getters that cache sprites and materials in
 * Data's buffers and clips in SoundManager.SoundsBuffer, NavMesh path length, debug visualisers
 * for overlap boxes and a 3D sphere grid, raycasts, rotation and recursive layer setting. The
 * cached getters check their buffer first, then Resources.Load, and fall back to an "error" entry
 * or null. lib adds a delayed-call extension for any MonoBehaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

using Debug = UnityEngine.Debug;

public class global : MonoBehaviour
{
    /// <summary>
    /// With these defaults only the AI and Load categories print.
    /// </summary>
    public static bool debug = false;
    public static bool debugPrefab = false;
    public static bool debugImages = false;
    public static bool debugSounds = false;
    public static bool debugMaterial = false;
    public static bool debugAI = true;
    public static bool debugLoad = true;

    public static float effectPowerDown_em = 0.1f;
    public static float effectStrengthDown_em = 0.01f;

    public static float fadeTimeUI = 0.2f;

    public static void WarningPrefab(string name = "")
    {
        if (debugPrefab)
            UnityEngine.Debug.LogWarning("Warning (Prefab): " + name);
    }
    public static void WarningImage(string name = "")
    {
        if (debugImages)
            UnityEngine.Debug.LogWarning("Warning (Image): " + name);
    }
    public static void WarningSound(string name = "")
    {
        if (debugSounds)
            UnityEngine.Debug.LogWarning("Warning (Sound): " + name);
    }
    public static void WarningMaterial(string name = "")
    {
        if (debugMaterial)
            UnityEngine.Debug.LogWarning("Warning (Material): " + name);
    }
    public static void WarningAI(string name = "")
    {
        if (debugAI)
            UnityEngine.Debug.LogWarning("Warning (AI): " + name);
    }
    public static void WarningLoad(string name = "")
    {
        if (debugLoad)
            UnityEngine.Debug.LogWarning("Warning (Load): " + name);
    }
    public static void ErrorPrefab(string name = "")
    {
        if (debugPrefab)
            Debug.LogError("Error (Prefab): " + name + " !");
    }
    public static void ErrorImage(string name = "")
    {
        if (debugImages)
            Debug.LogError("Error (Image): " + name + " !");
    }
    public static void ErrorSound(string name = "")
    {
        if (debugSounds)
            Debug.LogError("Error (Sound): " + name + " !");
    }
    public static void ErrorMaterial(string name = "")
    {
        if (debugMaterial)
            Debug.LogError("Error (Material): " + name + ") !");
    }
    public static void ErrorAI(string name = "")
    {
        if (debugAI)
            Debug.LogError("Error (AI): " + name + " !");
    }
    public static void ErrorLoad(string name = "")
    {
        if (debugLoad)
            Debug.LogError("Error (Load): " + name + " !");
    }

    static System.Random random = new System.Random();
    ///////BOOL
    public static bool B()
    {
        // R(2) yields 0 or 1, so this is true half the time.
        if (R(2) >= 1)
            return true;
        return false;
    }
    public static bool B(int percent)
    {
        // R(100) yields 0..99, so percent 30 is true for 0..29, 30% of calls; 0 or less is never
        // true, 100 or more always.
        if (R(100) >= percent)
            return false;
        return true;
    }
    ///////RANDOM
    public static float R()
    { return (float)(random.Next(100)) / 100; }
    /// <summary>
    /// Upper bounds are exclusive, as in System.Random.Next.
    /// </summary>
    public static int R(int range)
    { return random.Next(range); }
    public static int R(int start, int end)
    { return random.Next(start, end); }
    public static bool Chance(int percent)
    { return (random.Next(100) < System.Math.Clamp(percent, 0, 100)); }
    /// <summary>
    /// R() steps in hundredths, so the float chance has about whole-percent resolution.
    /// </summary>
    public static bool Chance(float percent)
    { return (100 * R() < System.Math.Clamp(percent, 0f, 100f)); }
    /// <summary>
    /// Both ends are included: Rq(2) gives −2 to 2.
    /// </summary>
    public static int Rq(int range)
    { return (random.Next(-range, range + 1)); }
    /// <summary>
    /// A whole number 1..99 minus a fraction 0..100/101, so about 0.0099 (1 − 100/101) up to 99.
    /// </summary>
    public static float R100()
    { int range = 100; return (random.Next(1, range) - random.Next(0, 101) / 101f); }
    /// <summary>
    /// An integer in −10000..10000 divided by 101 and then by 100, giving roughly −0.99 to 0.99 in
    /// steps of about 0.0001.
    /// </summary>
    public static float R100p()
    { int range = 100; return 1f * random.Next(-100 * range, 100 * range + 1) / (range + 1) / 100; }
    ///////SATURATE
    public static float Saturate(float value)
    {
        // Clamps only from below; values above 1 pass through unchanged.
        if (value < 0)
            return 0;
        return value;
    }
    ///////ENUM
    public void GetEnum<T>(T enumValue) where T : System.Enum
    {
        enumValue.ToString();
    }
    ///////VECTORS
    public static Vector3 isLookAtEntity(GameObject go)
    {
        // A vector along the object's up axis, as long as half the world-space bounds height of
        // its child named "mesh"; needs that child and a Renderer on it.
        return go.transform.Find("mesh").GetComponent<Renderer>().bounds.extents.y * go.transform.up;
    }
    ///////COLOR
    public static Color ColorDeselect(Color color)
    {
        // Raises each colour channel by 10% and lowers alpha by 10%: (0.5, 0.5, 0.5, 1) becomes
        // (0.55, 0.55, 0.55, 0.9), and channels are not clamped here.
        color.r *= 1.1f;
        color.g *= 1.1f;
        color.b *= 1.1f;
        color.a *= 0.9f;

        return color;
    }
    ///////GETTERS
    public static Sprite GetImage(string path)
    {
        // Cached sprites are returned without reloading; new ones are stored under their path, and
        // a failed load returns the "error" sprite without caching the failure, so it is retried
        // on the next call.
        if (Data.ImageBuffer.ContainsKey(path))
            return Data.ImageBuffer[path];

        Sprite image = Resources.Load<Sprite>(path);
        if (image != null)
        {
            Data.ImageBuffer.Add(path, image);
            return image;
        }

        WarningImage(path);
        return Data.ImageBuffer["error"];
    }
    public static Sprite GetImageRaw(string path)
    {

        // Loads without reading or writing the cache.
        Sprite image = Resources.Load<Sprite>(path);
        if (image == null)
        {
            WarningImage(path);
            return Data.ImageBuffer["error"];
        }

        return image;
    }

    public static AudioClip GetSound(string path)
    {
        // Clips are cached wrapped in SoundInfo; the fallback needs an "error" entry in
        // SoundsBuffer.
        if (SoundManager.SoundsBuffer.ContainsKey(path))
            return SoundManager.SoundsBuffer[path].clip;

        AudioClip sound = Resources.Load<AudioClip>(path);
        if (sound != null)
        {
            if (!SoundManager.SoundsBuffer.ContainsKey(path))
                SoundManager.SoundsBuffer.Add(path, new SoundInfo(sound));
            return sound;
        }


        WarningSound(path);
        return SoundManager.SoundsBuffer["error"].clip;
    }
    public static AudioClip GetSoundRaw(string path)
    {

        AudioClip sound = Resources.Load<AudioClip>(path);
        if (sound == null)
        {
            WarningSound(path);
            return SoundManager.SoundsBuffer["error"].clip;
        }


        return sound;
    }
    public static Material GetMaterial(string path)
    {
        // Unlike the image and sound getters, a failed material load returns null, so callers must
        // handle it.
        if (Data.MaterialBuffer.ContainsKey(path))
            return Data.MaterialBuffer[path];

        Material material = Resources.Load<Material>(path);
        if (material != null)
        {
            if (!Data.MaterialBuffer.ContainsKey(path))
                Data.MaterialBuffer.Add(path, material);
            return material;
        }


        WarningMaterial(path);
        return null;
    }
    public static Material GetMaterialRaw(string path)
    {
        Material material = Resources.Load<Material>(path);
        if (material == null)
        {
            WarningMaterial(path);
            return null;
        }

        return material;
    }
    ///////NAV
    public static float NavMeshPathLength(NavMeshAgent agent)
    {
        // Sums the straight segments between corners: corners (0,0,0), (3,0,4), (3,0,10) give 5 +
        // 6 = 11; no path or fewer than two corners gives 0.
        if (!agent.hasPath || agent.path.corners.Length < 2)
            return 0f;

        float length = 0f;
        var corners = agent.path.corners;
        for (int i = 0; i < corners.Length - 1; i++)
            length += Vector3.Distance(corners[i], corners[i + 1]);

        return length;
    }
    ///////OVERLAP
    public static void DebugOverlapBoxRecolor(BoxCollider col)
    {
        // Expects DebugGrid3D to have filled Grid3Dgo; every sphere is reset before the
        // overlapping ones are painted.
        for (int i = 0; i < Grid3Dgo.GetLength(0); i++)
        {
            for (int j = 0; j < Grid3Dgo.GetLength(1); j++)
            {
                for (int k = 0; k < Grid3Dgo.GetLength(2); k++)
                {
                    Grid3Dgo[i, j, k].GetComponent<Renderer>().material = GetMaterial("Blueprint");
                }
            }
        }

        Collider[] hitColliders = new Collider[10000];
        // Box half extents are half the collider size; overlaps past 10000 are dropped, and every
        // hit collider needs a Renderer.
        int numColliders = Physics.OverlapBoxNonAlloc(col.gameObject.transform.position + col.center, 0.5f * col.size, hitColliders, col.gameObject.transform.rotation);
        for (int i = 0; i < numColliders; i++)
        {
            hitColliders[i].GetComponent<Renderer>().material = GetMaterial("BlueprintRed");
        }
    }
    public static void DebugOverlapBox(BoxCollider col)
    {
        if (!col.gameObject.activeInHierarchy)
            return;

        Collider[] hitColliders = new Collider[10000];
        int numColliders = Physics.OverlapBoxNonAlloc(col.gameObject.transform.position + col.center, 0.5f * col.size, hitColliders, col.gameObject.transform.rotation);
        for (int i = 0; i < numColliders; i++)
        {
            Debug.Log(hitColliders[i].gameObject.name);
        }
    }
    ///DEBUG
    public static GameObject Grid3D;
    /// <summary>
    /// With 21 per axis, indices offset by 10 and spacing 0.5, 9261 spheres span −5 to +5 units
    /// around the centre on each axis.
    /// </summary>
    public static GameObject[,,] Grid3Dgo = new GameObject[21, 21, 21];
    public static void DebugGrid3D(Vector3 pos)
    {
        // The parent object is created once and reused by later grids.
        if (Grid3D == null)
            Grid3D = new GameObject("Grid3D");
        for (int i = 0; i < Grid3Dgo.GetLength(0); i++)
        {
            for (int j = 0; j < Grid3Dgo.GetLength(1); j++)
            {
                for (int k = 0; k < Grid3Dgo.GetLength(2); k++)
                {
                    // DebugSpherePhysic keeps the sphere's collider, so the overlap box can hit
                    // the grid.
                    Grid3Dgo[i, j, k] = DebugSpherePhysic(pos + 0.5f * new Vector3(i - 10, j - 10, k - 10));
                    Grid3Dgo[i, j, k].GetComponent<Renderer>().material = GetMaterial("blueprint");

                    Grid3Dgo[i, j, k].transform.parent = Grid3D.transform;
                }
            }
        }
    }
    public static GameObject DebugSpherePhysic(Vector3 position, float r = 0.2f)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        go.transform.position = position;
        go.transform.localScale = r * Vector3.one;

        return go;
    }
    public static void DebugSphere(Vector3 position, float r = 0.2f, float time = 0f)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        go.transform.position = position;
        go.transform.localScale = r * Vector3.one;
        // The collider is removed so the marker does not block physics; with time 0 or less the
        // sphere stays.
        Destroy(go.GetComponent<SphereCollider>(), 0);

        if (time > 0f)
            Destroy(go, time);
    }
    public static void DebugSphere(Transform transform)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        go.transform.position = transform.position;
        go.transform.localScale = 0.5f * Vector3.one;

        Destroy(go.GetComponent<SphereCollider>(), 0);
    }
    public static void DebugCube(Transform transform)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        go.transform.position = transform.position;
        go.transform.rotation = transform.rotation;
        // The cube takes the target's rotation and half its local scale.
        go.transform.localScale = 0.5f * transform.localScale;

        Destroy(go.GetComponent<BoxCollider>(), 0);
    }
    public static float AngleUpNormalUnderGo(Vector3 pos)
    {
        // The ray starts one unit above pos and reaches 500 units down; the result is the slope in
        // degrees (0 flat, 90 a wall), or −1 when nothing is hit.
        Ray ray = new Ray(pos + Vector3.up, -Vector3.up);
        if (Physics.Raycast(ray, out RaycastHit hit, 500f))
            return Vector3.Angle(Vector3.up, hit.normal);

        return -1;
    }
    ///////RAY
    public static bool RayScreen()
    {
        Ray ray = PlayerCamera.instance.cam.ScreenPointToRay(Input.mousePosition);
        // The mask ~(1 << layer) excludes only the player's own layer; the debug lines are drawn
        // from Player.instance.Cam, not from the ray origin.
        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, ~(1 << Player.instance.gameObject.layer)))
        {
            Debug.DrawLine(Player.instance.Cam.transform.position, hit.point, Color.white);
            return true;
        }
        Debug.DrawRay(Player.instance.Cam.transform.position, Player.instance.Cam.transform.forward, Color.black);

        return false;
    }
    ///////ROTATE
    public static void LookAway(Transform rotate, Transform from)
    {
        // Points the forward axis along the line from 'from' to 'rotate', so the object faces away
        // from it.
        Quaternion rot = Quaternion.LookRotation(rotate.position - from.position);
        rotate.rotation = rot;
    }
    public static void LookAway(Transform rotate, Vector3 from)
    {
        Quaternion rot = Quaternion.LookRotation(rotate.position - from);
        rotate.rotation = rot;
    }

    /// Layers
    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        // Covers every descendant through recursion on children that have children of their own.
        foreach (Transform child in go.transform)
        {
            child.gameObject.layer = layer;
            if (child.childCount > 0)
            {
                SetLayer(child.gameObject, layer);
            }
        }
    }
}
public static class lib
{
    /// <summary>
    /// Runs f after delay seconds as a coroutine on mb, so it does not run if mb is destroyed or
    /// its GameObject is deactivated before then.
    /// </summary>
    public static void Invoke(this MonoBehaviour mb, System.Action f, float delay)
    {
        mb.StartCoroutine(InvokeRoutine(f, delay));
    }

    private static IEnumerator InvokeRoutine(System.Action f, float delay)
    {
        yield return new WaitForSeconds(delay);
        f();
    }
}
