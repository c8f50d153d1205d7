/*
 * Static helpers shared across the game: flag-gated logging, random-number wrappers over one
 * System.Random, resource loading cached in Data and SoundManager buffers with an "error"
 * fallback, NavMesh path length, and debug primitives and raycasts. GetImage, GetSound and
 * GetMaterial cache on first load, while the Raw variants load without caching. The Grid3D debug
 * methods share Grid3Dgo, so DebugGrid3D must fill it before DebugOverlapBoxRecolor reads it.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using System;
using Keys = Inputs.Keys;

public class global : MonoBehaviour
{
    /// <summary>
    /// Each flag gates its own Warning and Error pair below; when false those calls log nothing.
    /// </summary>
    public static bool debug =       false;
    public static bool debugPrefab = false;
    public static bool debugImages = false;
    public static bool debugSounds = false;
    public static bool debugMaterial = false;
    public static bool debugAI =     true;
    public static bool debugLoad =   true;

    public static void WarningPrefab(string name = "")
    {
        if (debugPrefab == true)
            Debug.LogWarning("Warning (Prefab): " + name);
    }
    public static void WarningImage(string name = "")
    {
        if (debugImages == true)
            Debug.LogWarning("Warning (Image): " + name);
    }
    public static void WarningSound(string name = "")
    {
        if (debugSounds == true)
            Debug.LogWarning("Warning (Sound): " + name);
    }
    public static void WarningMaterial(string name = "")
    {
        if (debugMaterial == true)
            Debug.LogWarning("Warning (Material): " + name);
    }
    public static void WarningAI(string name = "")
    {
        if (debugAI == true)
            Debug.LogWarning("Warning (AI): " + name);
    }
    public static void WarningLoad(string name = "")
    {
        if (debugLoad == true)
            Debug.LogWarning("Warning (Load): " + name);
    }

    public static void ErrorPrefab(string name = "")
    {
        if (debugPrefab == true)
            Debug.LogError("Error (Prefab): " + name + " !");
    }
    public static void ErrorImage(string name = "")
    {
        if (debugImages == true)
            Debug.LogError("Error (Image): " + name + " !");
    }
    public static void ErrorSound(string name = "")
    {
        if (debugSounds == true)
            Debug.LogError("Error (Sound): " + name + " !");
    }
    public static void ErrorMaterial(string name = "")
    {
        if (debugMaterial == true)
            Debug.LogError("Error (Material): " + name + ") !");
    }
    public static void ErrorAI(string name = "")
    {
        if (debugAI == true)
            Debug.LogError("Error (AI): " + name + " !");
    }
    public static void ErrorLoad(string name = "")
    {
        if (debugLoad == true)
            Debug.LogError("Error (Load): " + name + " !");
    }

    #region Random
    /// <summary>
    /// R(2) is 0 or 1, so this is true about half the time.
    /// </summary>
    public static bool B()
    {
        if (R(2) >= 1)
            return true;
        return false;
    }
    /// <summary>
    /// True when R(100), 0 to 99, is below percent; 30 passes for 30 of the 100 values.
    /// </summary>
    public static bool B(int percent)
    {
        if (R(100) >= percent)
            return false;
        return true;
    }
    /// <summary>
    /// Returns 0.00 to 0.99 in steps of 0.01.
    /// </summary>
    public static float R()
    {
        return random.Next(100) / 100f;
    }
    public static int R(int range)
    {
        return random.Next(range);
    }
    /// <summary>
    /// Start is inclusive and end exclusive, so R(-2, 3) gives -2 to 2.
    /// </summary>
    public static int R(int start, int end)
    {
        return random.Next(start, end);
    }
    public static bool Chance(int percent)
    {
        // Percent is clamped, so 0 or less is never true and 100 or more always is.
        return random.Next(100) < Math.Clamp(percent, 0, 100);
    }
    public static bool Chance(float percent)
    {
        // 100 · R() takes whole values 0 to 99, so 50.5 passes for 0 to 50, 51 of 100.
        return 100f * R() < Math.Clamp(percent, 0f, 100f);
    }
    public static int Rq(int range)
    {
        // Symmetric and inclusive: Rq(2) gives -2 to 2.
        return random.Next(-range, range + 1);
    }
    public static float R100()
    {
        // An integer 1 to 99 minus a fraction 0 to 100/101, so results span about 0.0099 to 99.
        return random.Next(1, 100) - random.Next(101) / 101f;
    }
    public static float R100p()
    {
        // Spans -10000/10100 to 10000/10100, about -0.99 to 0.99.
        return random.Next(-10000, 10001) / 101f / 100f;
    }

    /// <summary>
    /// Shared by every helper above; System.Random is not thread-safe, so calls belong on one
    /// thread.
    /// </summary>
    private static System.Random random = new();
    #endregion

    #region Calculations
    /// <summary>
    /// Clamps to 0..1.
    /// </summary>
    public static float Saturate(float value)
    {
        if (value < 0)
            return 0;
        if (value > 1)
            return 1;
        return value;
    }
    #endregion

    #region Enum
    public void GetEnum<T>(T enumValue) where T : Enum
    {
        enumValue.ToString();
    }
    #endregion

    #region Look at
    public static Vector3 isLookAtEntity(GameObject go)
    {
        // Half the bounds height of the child named "mesh", pointed along the object's up axis;
        // the object needs such a child with a Renderer.
        return go.transform.Find("mesh").GetComponent<Renderer>().bounds.extents.y * go.transform.up;
    }

    /// <summary>
    /// Brightens RGB by 10% and lowers alpha by 10%; results above 1 are not clamped here.
    /// </summary>
    public static Color ColorDeselect(Color color)
    {
        color.r *= 1.1f;
        color.g *= 1.1f;
        color.b *= 1.1f;
        color.a *= 0.9f;
        return color;
    }
    #endregion

    #region Textures
    public static Sprite GetImage(string path)
    {
        // Cache hit returns at once; a loaded sprite is cached, while a missing one logs and
        // returns the "error" sprite without caching, so it reloads next call.
        if (Data.ImageBuffer.ContainsKey(path))
            return Data.ImageBuffer[path];

        Sprite sprite = Resources.Load<Sprite>(path);
        if (sprite != null)
        {
            Data.ImageBuffer.Add(path, sprite);
            return Data.ImageBuffer[path];
        }
        else
        {
            WarningImage(path);
            return Data.ImageBuffer["error"];
        }
    }
    public static Sprite GetImageRaw(string path)
    {
        // Loads without caching; Data's static initializer uses it to fill its own "error" entry.
        Sprite sprite = Resources.Load<Sprite>(path);
        if (sprite == null)
        {
            WarningImage(path);
            return Data.ImageBuffer["error"];
        }
        return sprite;
    }

    public static AudioClip GetSound(string path)
    {
        if (SoundManager.SoundsBuffer.ContainsKey(path))
            return SoundManager.SoundsBuffer[path].clip;

        var sound = Resources.Load<AudioClip>(path);
        if (sound != null)
        {
            if (!SoundManager.SoundsBuffer.ContainsKey(path))
            {
                // New clips are cached wrapped in a SoundInfo with 1f alongside the clip.
                SoundManager.SoundsBuffer.Add(path, new SoundInfo(sound, 1f));
            }
            return sound;
        }

        WarningSound(path);
        // The fallback needs an "error" entry in SoundManager.SoundsBuffer.
        return SoundManager.SoundsBuffer["error"].clip;
    }
    public static AudioClip GetSoundRaw(string path)
    {
        var sound = Resources.Load<AudioClip>(path);
        if (sound == null)
        {
            WarningSound(path);
            return SoundManager.SoundsBuffer["error"].clip;
        }
        return sound;
    }

    public static Material GetMaterial(string path)
    {
        if (Data.MaterialBuffer.ContainsKey(path))
            return Data.MaterialBuffer[path];

        var material = Resources.Load<Material>(path);
        if (material != null)
        {
            if (!Data.MaterialBuffer.ContainsKey(path))
                Data.MaterialBuffer.Add(path, material);
            return material;
        }

        WarningMaterial(path);
        // Unlike images and sounds, a missing material yields null, which callers must handle.
        return null;
    }
    public static Material GetMaterialRaw(string path)
    {
        var material = Resources.Load<Material>(path);
        if (material == null)
        {
            WarningMaterial(path);
            return null;
        }
        return material;
    }

    #endregion

    #region NavMesh
    /// <summary>
    /// Sums straight distances between consecutive corners: (0,0,0), (3,0,0), (3,0,4) gives 3 + 4 =
    /// 7. No path or fewer than two corners gives 0.
    /// </summary>
    public static float NavMeshPathLength(NavMeshAgent agent)
    {
        if (!agent.hasPath || agent.path.corners.Length < 2)
            return 0f;

        float length = 0f;
        Vector3[] corners = agent.path.corners;

        for (int i = 0; i < corners.Length - 1; i++)
        {
            length += Vector3.Distance(corners[i], corners[i + 1]);
        }

        return length;
    }
    #endregion

    /// <summary>
    /// Created when the class's statics initialize, on first use of global.
    /// </summary>
    public static GameObject Grid3D = new("Grid3D");

    /// <summary>
    /// Holds 21³ = 9261 debug spheres, filled by DebugGrid3D.
    /// </summary>
    public static GameObject[,,] Grid3Dgo = new GameObject[21, 21, 21];

    public static void DebugOverlapBoxRecolor(BoxCollider col)
    {
        // Resets every grid sphere to "Blueprint" and then paints overlapping colliders red; every
        // slot must be filled by DebugGrid3D, or a null entry is dereferenced.
        for (int x = 0; x < Grid3Dgo.GetLength(0); x++)
        {
            for (int y = 0; y < Grid3Dgo.GetLength(1); y++)
            {
                for (int z = 0; z < Grid3Dgo.GetLength(2); z++)
                {
                    Grid3Dgo[x, y, z].GetComponent<Renderer>().material = GetMaterial("Blueprint");
                }
            }
        }

        Collider[] hits = new Collider[10000];
        // Half extents are half of col.size, and up to 10000 overlaps are gathered.
        int hitCount = Physics.OverlapBoxNonAlloc(col.gameObject.transform.position + col.center, 0.5f * col.size, hits, col.gameObject.transform.rotation);
        for (var i = 0; i < hitCount; i++)
        {
            hits[i].GetComponent<Renderer>().material = global.GetMaterial("BlueprintRed");
        }
    }
    public static void DebugOverlapBox(BoxCollider col)
    {
        // Inactive objects are skipped with nothing logged.
        if (!col.gameObject.activeInHierarchy) return;

        Collider[] hits = new Collider[10000];
        int hitCount = Physics.OverlapBoxNonAlloc(col.gameObject.transform.position + col.center, 0.5f * col.size, hits, col.gameObject.transform.rotation);
        for (var i = 0; i < hitCount; i++)
        {
            Debug.Log(hits[i].gameObject.name);
        }
    }

    public static void DebugGrid3D(Vector3 pos)
    {
        for (int x = 0; x < Grid3Dgo.GetLength(0); x++)
        {
            for (int y = 0; y < Grid3Dgo.GetLength(1); y++)
            {
                for (int z = 0; z < Grid3Dgo.GetLength(2); z++)
                {
                    // Index 0 to 20 minus 10, times 0.5, spans -5 to 5 around pos; x = 0 lies 5
                    // units toward negative x.
                    Grid3Dgo[x, y, z] = DebugSpherePhysic(pos + .5f * new Vector3(x - 10, y - 10, z - 10));
                    Grid3Dgo[x, y, z].GetComponent<Renderer>().material = GetMaterial("blueprint");
                    Grid3Dgo[x, y, z].transform.parent = Grid3D.transform;
                }
            }
        }
    }

    public static GameObject DebugSpherePhysic(Vector3 position, float r = .2f)
    {
        var go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        go.transform.position = position;
        go.transform.localScale = r * new Vector3(1, 1, 1);

        return go;
    }
    public static void DebugSphere(Vector3 position, float r = .2f, float time = 0f)
    {
        var go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        go.transform.position = position;
        go.transform.localScale = r * new Vector3(1, 1, 1);
        // Collider removed so the sphere is visual only; a time of zero or less keeps it for good.
        Destroy(go.GetComponent<SphereCollider>(), 0f);

        if (0f < time)
            Destroy(go, time);
    }
    public static void DebugSphere(Transform transform)
    {
        var go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        go.transform.position = transform.position;
        go.transform.localScale = .5f * new Vector3(1, 1, 1);
        Destroy(go.GetComponent<SphereCollider>(), 0f);
    }
    public static void DebugCube(Transform transform)
    {
        var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        go.transform.position = transform.position;
        go.transform.rotation = transform.rotation;
        go.transform.localScale = .5f * transform.localScale;
        Destroy(go.GetComponent<BoxCollider>(), 0f);
    }

    public static float AngleUpNormalUnderGo(Vector3 pos)
    {
        // Starts one unit above pos and returns the ground slope in degrees, or -1 when nothing
        // lies within 500 units.
        if (Physics.Raycast(pos + Vector3.up, -Vector3.up, out RaycastHit hit, 500))
        {
            return Vector3.Angle(Vector3.up, hit.normal);
        }
        return -1f;
    }

    public static bool RayScreen()
    {
        // Raycasts from the mouse through the player camera, ignoring the player's own layer, and
        // draws a Scene-view line for hit or miss.
        if (Physics.Raycast(PlayerCamera.instance.cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity, ~(1 << Player.instance.gameObject.layer)))
        {
            Debug.DrawLine(Player.instance.Cam.transform.position, hit.point, Color.white);
            return true;
        }
        else
        {
            Debug.DrawRay(Player.instance.Cam.transform.position, Player.instance.Cam.transform.forward, Color.black);

            return false;
        }
    }
    public static void LookAway(Transform rotate, Transform from)
    {
        // Turns rotate to face directly away from the other point.
        var rotation = Quaternion.LookRotation(rotate.position - from.position);
        rotate.rotation = rotation;
    }
    public static void LookAway(Transform rotate, Vector3 from)
    {
        var rotation = Quaternion.LookRotation(rotate.position - from);
        rotate.rotation = rotation;
    }

    #region layer
    public static void SetLayer(GameObject go, int layer)
    {
        // Sets the whole hierarchy by recursing into any child that has children.
        go.layer = layer;
        foreach (Transform t in go.transform)
        {
            t.gameObject.layer = layer;
            if (0 < t.childCount)
                SetLayer(t.gameObject, layer);
        }
    }
    #endregion

    public static float effectPowerDown_em = .1f;
    public static float effectStrengthDown_em = .01f;

    public static float fadeTimeUI = .2f;
}
