/*
 * Static helpers shared across the program. They cover platform and screen classification, mapping
 * the mouse to the world plane and picking colliders under it, angle arithmetic, number and time
 * formatting, weighted random choice, logging switched by a flag, GameObject tree helpers and time
 * conversions. Mouse-to-world helpers that use the stored GUI camera need SetGUICamera called
 * first. GetMouseOverObject and MouseWorldPosLocal dereference that camera directly. Display
 * properties cache their results in nullable statics: systemAspect is fixed after its first read,
 * and hdDisplay and landscape can be forced through setters.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Linq;
using QuabeRex.Interface;

public class Utils
{

    public enum AspectRatio
    {
        Aspect32 = 0,
        Aspect43 = 1,
        Aspect169 = 2,
        Aspect1610 = 3
    };

    public enum DisplayType
    {
        StandardLandscape = 0,
        StandardPortrait = 1,
        HD_Landscape = 2,
        HD_Portrait = 3
    };

    static System.Nullable<float> systemAspect;

    static System.Nullable<bool> mobileDisplay;
    static System.Nullable<bool> hdDisplay;

    static System.Nullable<bool> hdOverride;

    static System.Nullable<bool> landscapeOverride;

    private const string MouseButtonName = "Drop";

    static Camera guiCamera = null;

    static bool loggingEnabled = false;

    public static bool IsLegacyDevice
    {
        get
        {
            // Counts as legacy when the shader model is below 30 or graphics memory is below 512
            // as reported by SystemInfo.
            return SystemInfo.graphicsShaderLevel < 30 || SystemInfo.graphicsMemorySize < 512;
        }
    }

    public static bool IsLowPowerDevice
    {
        get
        {
            return (IsMobileDevice || IsLegacyDevice);
        }
    }

    public static bool IsTablet
    {
        get
        {
            if (!IsRealMobileDevice)
                return false;
                
            // ScreenSize is a diagonal in inches. Example: 1920x1080 at 400 dpi is 4.8 by 2.7
            // inches, about 5.5 diagonal, so that device is a phone rather than a tablet.
            return ScreenSize >= 6.9f;
        }
    }

    public static bool IsPhone
    {
        get
        {
            if (!IsRealMobileDevice)
                return false;

            return ScreenSize < 6.9f;
        }
    }

    public static float ScreenSize
    {
        get
        {
            //Set a minimum dpi so we don't pick up docked / external devices as phones

            float minDpi = 72f;

            // Dividing by at least 72 also covers Screen.dpi returning 0 when the density is
            // unknown.
            float widthInches = Screen.width / Mathf.Max(minDpi, Screen.dpi);
            float heightInches = Screen.height / Mathf.Max(minDpi, Screen.dpi);
         
            return Mathf.Sqrt(widthInches * widthInches + heightInches * heightInches);
        }
    }

    public static Vector3 InputPosition
    {
        get
        {
            return Input.mousePosition;
        }
    }

    /// <summary>
    /// Setting z to the camera's distance from the z=0 plane makes ScreenToWorldPoint land on that
    /// plane. A null camera yields Vector3.zero.
    /// </summary>
    public static Vector3 MouseWorldPosCamera(Camera camera)
    {
        Vector3 pos = Input.mousePosition;

        if (camera == null)
            return Vector3.zero;

        pos.z = Mathf.Abs(camera.transform.position.z);
        Vector3 worldPos = camera.ScreenToWorldPoint(pos);
        worldPos.z = 0;

        return worldPos;
    }

    public static Vector3 MouseWorldPos
    {
        get
        {
            return MouseWorldPosCamera(guiCamera);
        }
    }

    /// <summary>
    /// Splits the seconds into hours, minutes and seconds. Example: 3725 gives "1:02:05" and 65
    /// gives "1:05". With no hours, zero minutes and no force flags, the minute digits are omitted,
    /// so 5 gives ":05".
    /// </summary>
    public static string FormatTime(int seconds, bool forceHours = false, bool forceMinutes = false)
    {
        int hours = seconds / (60 * 60);
        seconds -= hours * 60 * 60;
        int minutes = seconds / 60;
        seconds -= minutes * 60;

        string result = string.Empty;
        if (hours > 0 || forceHours)
            result = result + hours.ToString() + ":";

        if (hours > 0 || forceHours)
        {
            if (minutes < 10)
                result += "0";
        }
        if (minutes > 0 || forceMinutes || forceHours)
            result += minutes.ToString();

        result += ":";
        if (seconds < 10)
            result += "0";
        result += seconds.ToString();

        return result;
    }

    /// <summary>
    /// Emits digits from the lowest up and inserts sep after every third digit only while more
    /// digits remain. Example: 1234567 with "," gives "1,234,567".
    /// </summary>
    public static string FormatValue(int value, string sep)
    {
        if (value == 0)
            return "0";

        string result = string.Empty;
        int count = 0;
        bool minus = value < 0;
        if (value < 0)
            value *= -1;
        while (value > 0)
        {
            result = (value % 10).ToString() + result;
            value /= 10;
            if (++count == 3)
            {
                count = 0;
                if (value > 0)
                    result = sep + result;
            }
        }
        return (minus ? "-" : string.Empty) + result;
    }

    public static bool IsMousePositionValid(Vector3 pos)
    {
        // The upper bounds are exclusive, so a position equal to Screen.width or Screen.height is
        // outside.
        return (pos.x >= 0 &&
            pos.y >= 0 &&
            pos.x < Screen.width &&
            pos.y < Screen.height);
    }

    public static Vector3 MouseWorldPosLocal
    {
        get
        {
            Vector3 pos = MouseWorldPos;

            return pos - guiCamera.transform.position;
        }
    }

    public static GameObject FindRootParentObject(GameObject obj)
    {
        while (obj.transform.parent)
            obj = obj.transform.parent.gameObject;

        return obj;
    }

    public static GameObject FindParentObject(GameObject obj)
    {
        if (obj.transform.parent)
            obj = obj.transform.parent.gameObject;

        return obj;
    }

    public static bool IsMouseOverObject(GameObject obj, Camera cam)
    {
        return IsPointOverObject(obj, MouseWorldPosCamera(cam));
    }

    public static bool IsMouseOverObject(GameObject obj)
    {
        return IsPointOverObject(obj, MouseWorldPos);
    }

    public static bool IsPointOverObject(GameObject obj, Vector3 pos)
    {
        return (obj == GetMouseOverObject(pos));
    }

    /// <summary>
    /// Casts along +Z from the given x,y at the GUI camera's depth and returns the object owning
    /// the first 3D collider hit. IsPointOverObject only matches when that collider sits on the
    /// exact object passed, not on a child of it.
    /// </summary>
    public static GameObject GetMouseOverObject(Vector3 pos)
    {
        pos.z = guiCamera.transform.position.z;
        Ray ray = new Ray(pos, Vector3.forward);
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo))
        {
            return hitInfo.collider.gameObject;
        }

        return null;

    }

    public static GameObject GetMouseOverObject()
    {
        Vector3 pos = MouseWorldPos;
        pos.z = guiCamera.transform.position.z;
        Ray ray = new Ray(pos, Vector3.forward);
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo))
        {
            return hitInfo.collider.gameObject;
        }

        return null;
    }

    public static void ProcessUserInterface()
    {
        Vector3 pos = MouseWorldPos;
        pos.z = guiCamera.transform.position.z;
        Ray ray = new Ray(pos, Vector3.forward);
        RaycastHit hitInfo;
        Physics.Raycast(ray, out hitInfo);
    }

    /// <summary>
    /// A null camera falls back to Camera.main.
    /// </summary>
    public static void SetGUICamera(Camera cam)
    {
        if (cam != null)
        {
            guiCamera = cam;
        }
        else
        {
            guiCamera = Camera.main;
        }
    }

    public static string PlatformPostfix
    {
        get
        {
            return "Droid";
        }
    }

    public static bool IsMouseButtonDown()
    {
        // Reads the "Drop" virtual button, which must exist in the Input Manager or Input throws.
        return (Input.GetButtonDown(MouseButtonName));
    }

    public static bool IsMousePressed()
    {
        // True while the button is held or on its press frame, but false on the frame it is
        // released.
        return ((Input.GetButton(MouseButtonName)
          || IsMouseButtonDown())
          && !IsMouseButtonReleased());
    }

    public static bool IsMouseButtonReleased()
    {
        return (Input.GetButtonUp(MouseButtonName));
    }

    public static bool IsStandalone
    {
        get
        {
            return false;
        }
    }
    public static bool IsMobileDevice
    {
        get
        {
            return (Platform == RuntimePlatform.IPhonePlayer ||
                    Platform == RuntimePlatform.Android ||
                    Platform == RuntimePlatform.BlackBerryPlayer ||
                    Platform == RuntimePlatform.WP8Player);
        }
    }

    public static bool IsRealMobileDevice
    {
        get
        {
            return (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer ||
                UnityEngine.Application.platform == RuntimePlatform.Android ||
                UnityEngine.Application.platform == RuntimePlatform.BlackBerryPlayer ||
                Platform == RuntimePlatform.WP8Player);
        }
    }

    public static bool IsMobileDisplay
    {
        get
        {
            // Once computed, the value is kept for the rest of the run.
            if (mobileDisplay.HasValue)
                return mobileDisplay.Value;

            switch (Platform)
            {
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.LinuxPlayer:
                    // Desktop and web players default to false. Mobile and unlisted platforms
                    // leave it unset and get a default of true.
                    mobileDisplay = false;
                    break;
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                case RuntimePlatform.BlackBerryPlayer:
                    break;
            }

            if (mobileDisplay.HasValue)
            {
                // Config.GetBool is given the key "mobiledisplay" and the platform default, and
                // its returned value is used as the result.
                mobileDisplay = Config.GetBool("mobiledisplay", mobileDisplay.Value).Value;
            }
            else
            {
                mobileDisplay = Config.GetBool("mobiledisplay", true).Value;
            }

            return mobileDisplay.Value;
        }
    }

    public static bool IsUnityEditor
    {
        get
        {
            return (Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.WindowsEditor);
        }
    }

    public static bool IsWebDevice
    {
        get
        {
            return (Application.platform == RuntimePlatform.WindowsWebPlayer ||
                Application.platform == RuntimePlatform.OSXWebPlayer ||
                Application.platform == RuntimePlatform.WebGLPlayer);
        }
    }

    public static bool IsiPad
    {
        get
        {
            return false;
        }
    }

    public static bool IsRetina
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Measures the angle of heading from +Y, taking the sign from its X component. Example:
    /// (1,0,0) gives 90, and (-1,0,0) gives -90, or 270 when normalizeAngle is set. A heading that
    /// is not unit length can push Acos out of range and yield NaN.
    /// </summary>
    public static float ComputeVectorAngle(Vector3 heading, bool normalizeVector, bool normalizeAngle)
    {
        if (normalizeVector)
            heading = Vector3.Normalize(heading);

        float cs = Vector3.Dot(Vector3.up, heading);
        float up = Vector3.Dot(Vector3.right, heading);

        float angle = Mathf.Acos(cs) * Mathf.Rad2Deg;

        if (up < 0)
            angle = -angle;

        if (normalizeAngle &&
            angle < 0)
        {
            angle += 360;
        }

        return angle;
    }

    /// <summary>
    /// After the swap a1 is at most a2. Example: 10 and 350 give d1 -340 and d2 20, so -20 is
    /// returned; 10 and 40 give -30. For inputs in 0..360 the result is the shorter separation,
    /// negated.
    /// </summary>
    public static float MinDistanceBetweenAngles(float a1, float a2)
    {
        if (a2 < a1)
        {
            float tmp = a2;
            a2 = a1;
            a1 = tmp;
        }

        float d1 = a1 - a2;
        float d2 = a1 + 360 - a2;

        if (d2 < -d1)
            return -d2;
        else
            return d1;
    }

    public static float NormalizeAngle(float angle)
	{
		// Only one correction is applied, so only inputs in [-360, 720) end in [0, 360).
		if (angle < 0)
			angle += 360;
		
		if (angle >= 360)
			angle -= 360;

		return angle;
	}

    /// <summary>
    /// Uses the sign of the cross product along up. Example: fwd (0,0,1), target (1,0,0) and up
    /// (0,1,0) give a cross of (0,1,0), so the result is 1. Nearly parallel vectors give 0.
    /// </summary>
    public static int AngleDirection(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);

        if (Mathf.Approximately(dir, 0f))
        {
            return 0;
        }
        else if (dir > 0f)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    public static float ContinuousAngle(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        // Vector3.Angle is unsigned, 0 to 180. Targets on the +1 side map to 360 minus it, so the
        // target above yields 270 and its mirror yields 90.
        float angle = Vector3.Angle(fwd, targetDir);
        if (AngleDirection(fwd, targetDir, up) == 1)
        {
            return(360f - angle);
        }
        else
        {
            return(angle);
        }
    }

    /// <summary>
    /// The caller's reference is set to null even when the object was already destroyed. Unity
    /// finishes the destruction later in the frame.
    /// </summary>
    public static void DestroyObject(ref GameObject obj)
    {
        if (obj)
        {
            UnityEngine.Object.DestroyObject(obj);
        }

        obj = null;
    }

    /// <summary>
    /// Picks an index with chance proportional to its weight. Random.Range excludes its upper
    /// bound. Example: {1,3} gives a total of 4; a draw of 0 returns 0 and draws 1 to 3 return 1.
    /// An empty or all-zero array returns 0.
    /// </summary>
    public static int GetProbabilityIndex(int[] probability)
	{
		int total = 0;
		int count = probability.Length;
		for (int i = 0; i < count; i++)
		{
			total += probability[i];
		}
		
		int val = UnityEngine.Random.Range(0, total);
		
		for (int j = 0;j < count;j++)
		{
			val -= probability[j];
			if (val < 0)
				return j;
		}
		return 0;
	}

	public static int SecondsToMinutes(float time)
	{
		// Casting truncates toward zero, so 119 seconds gives 1.
		return (int)(time / 60.0f);
	}

	public static int MinutesToSeconds(float time)
	{
		return (int)(time * 60.0f);
	}

    public static bool IsLandscape
    {
        get
        {
            if (landscapeOverride.HasValue)
                return landscapeOverride.Value;

            // A square screen counts as portrait. Once the setter is used, the override stays in
            // effect.
            return (Screen.width > Screen.height);
        }
        set
        {
            landscapeOverride = value;
        }
    }

    public static float SystemAspectRatio
    {
        get
        {
            if (!systemAspect.HasValue)
            {
                // Max keeps the ratio at least 1 in either orientation. Example: 1920x1080 gives
                // about 1.78. Later resizes are not picked up.
                systemAspect = Mathf.Max((float)Screen.width / Screen.height, (float)Screen.height / Screen.width);
            }
            return systemAspect.Value;
        }
    }

    public static bool IsHDDisplay
    {
        get
        {
            if (hdOverride.HasValue)
                return hdOverride.Value;

            // In the editor the value is recomputed on every read, because the game view can be
            // resized.
            if ((!hdDisplay.HasValue) ||
                (Application.isEditor))
            {
                hdDisplay = (Screen.width > 1000 || Screen.height > 1000);
                if ((Application.isEditor) &&
                    (!hdDisplay.Value))
                {
                    // The ratio times ten is truncated. Example: an 800x600 view gives 13, so 4:3
                    // editor views count as HD.
                    int width = (int)(((float)Screen.width) / Screen.height * 10);
                    int height = (int)(((float)Screen.height) / Screen.width * 10);
                    if ((width == 13) ||
                        (height == 13))
                    {
                        hdDisplay = true;
                    }
                }
            }
            return hdDisplay.Value;
        }
        set
        {
            hdOverride = value;
        }
    }

    public static DisplayType GetDisplayType
    {
        get
        {
            if (IsHDDisplay)
            {
                if (IsLandscape)
                {
                    return DisplayType.HD_Landscape;
                }
                else
                {
                    return DisplayType.HD_Portrait;
                }
            }
            else
            {
                if (IsLandscape)
                {
                    return DisplayType.StandardLandscape;
                }
                else
                {
                    return DisplayType.StandardPortrait;
                }
            }
        }
    }

    public static void SetObjectActive(GameObject obj, bool state, bool children = false)
    {
        if (obj == null)
            return;

        obj.SetActive(state);
        if (children)
        {
            // Recursing with children set reaches every descendant. The object itself is switched
            // before its children.
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                SetObjectActive(obj.transform.GetChild(i).gameObject, state, children);
            }
        }
    }

    public static GameObject InstantiateAsChild(GameObject prefab, Vector3 localPosition, GameObject parent, bool useParentTransforms = false)
    {
        if (prefab == null)
            return null;

        GameObject obj = null;
        // With useParentTransforms, the copy spawns at the parent's position and rotation.
        // Otherwise it keeps the prefab's own.
        if (!useParentTransforms ||
            parent == null)
            obj = (GameObject)UnityEngine.Object.Instantiate(prefab);
        else
        {
            obj = (GameObject)UnityEngine.Object.Instantiate(prefab, parent.gameObject.transform.position, parent.gameObject.transform.rotation);
        }

        if (obj == null)
            return obj;

        // Assigning transform.parent keeps the world pose, so only the position is then replaced
        // by localPosition.
        if (parent != null)
            obj.transform.parent = parent.transform;

        obj.transform.localPosition = localPosition;
        return obj;
    }

    public static void SetAlphaColor(GameObject obj, float alpha, bool children = true)
    {
        if (obj == null)
            return;

        if (children)
        {
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                SetAlphaColor(obj.transform.GetChild(i).gameObject, alpha, children);
            }
        }

        if (obj.GetComponent<Renderer>() == null)
            return;

        // Reading Renderer.material gives this renderer its own material instance. _Color is
        // preferred and _TintColor is the fallback. Materials with neither are left unchanged.
        if (!obj.GetComponent<Renderer>().material.HasProperty("_Color"))
        {
            if (obj.GetComponent<Renderer>().material.HasProperty("_TintColor"))
            {
                Color color = obj.GetComponent<Renderer>().material.GetColor("_TintColor");
                color.a = alpha;
                obj.GetComponent<Renderer>().material.SetColor("_TintColor", color);
            }
            return;
        }

        Color c = obj.GetComponent<Renderer>().material.color;
        c.a = alpha;
        obj.GetComponent<Renderer>().material.color = c;
    }

    public static bool IsLoggingEnabled
    {
        get { return loggingEnabled; }
        set
        {
            loggingEnabled = value;
        }
    }

    public static void Log(string format, params object[] parameters)
    {
        // Off unless IsLoggingEnabled is set.
        if (!loggingEnabled)
            return;
        string formattedString = format;
        try
        {
            if (parameters != null)
                formattedString = string.Format(format, parameters);

            // The timestamp is seconds since startup, rounded and zero-padded to six digits. If
            // formatting throws, whatever text was built so far is logged.
            formattedString = string.Format("{0:000000} " + formattedString, Time.realtimeSinceStartup);
        }
        catch
        {
        }

        Debug.Log(formattedString);
    }

    public static void LogError(string format, params object[] parameters)
    {
        if (!loggingEnabled)
            return;

        // Formatting is applied only when arguments are given. There is no catch, so a bad format
        // with arguments throws. The message goes in through {1}, so braces in it are not parsed a
        // second time.
        string formattedString = (parameters != null && parameters.Length > 0) ? string.Format(format, parameters) : format;
        formattedString = string.Format("{0:000000} Error: {1}", Time.realtimeSinceStartup, formattedString);
        Debug.LogError(formattedString);
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            Utils.LogError("ASSERT: " + message);
            // The editor is paused only when logging is on, since LogError is silent otherwise.
            if (loggingEnabled && IsUnityEditor)
                Debug.Break();
        }
    }

    /// <summary>
    /// Same weighted pick as the overload above. Passing by ref does not change the result.
    /// </summary>
    public static int GetProbabilityIndex(ref int[] probability)
    {
        int total = 0;
        for (int i = 0; i < probability.Length; i++)
        {
            total += probability[i];
        }

        int val = UnityEngine.Random.Range(0, total);

        for (int j = 0; j < probability.Length; j++)
        {
            val -= probability[j];
            if (val < 0)
                return j;
        }
        return 0;
    }

    private static DateTime baselineDate;
    public static DateTime IntToDateTime(int dt)
    {
        baselineDate = new DateTime(2013, 10, 18);
        // dt counts seconds after a fixed baseline. The int is widened to long before scaling, so
        // the tick count does not overflow.
        return new DateTime(baselineDate.Ticks + dt * TimeSpan.TicksPerSecond);
    }

    public static TimeSpan IntToTimeSpan(int dt)
    {
        return new TimeSpan(dt * TimeSpan.TicksPerSecond);
    }

    public static int DateToInt()
    {
        baselineDate = new DateTime(2013, 10, 18);

        // The inverse of IntToDateTime, measured from the current UTC time and truncated to whole
        // seconds.
        Int64 seconds = (DateTime.UtcNow.Ticks - baselineDate.Ticks) / TimeSpan.TicksPerSecond;
        return (int)seconds;
    }

    public static string GameObjectPath(GameObject obj)
    {
        string path = obj.name;
        if (obj.transform.parent != null)
        {
            // Recurses up to the root, building "Root/Child/Leaf".
            path = GameObjectPath(obj.transform.parent.gameObject) + "/" + obj.name;
        }
        return path;
    }

    public static float TimeToTravel(Vector3 current, Vector3 destination, float distancePerSecond)
    {
        Vector3 dir = (destination - current);
        // A zero speed makes the float division give infinity, or NaN for a zero distance.
        return dir.magnitude / distancePerSecond;
    }

    public static bool AnimateToPoint(Vector3 current, Vector3 destination, float distancePerSecond, out Vector3 newPos)
    {
        Vector3 next = destination - current;

        //Animate towards new location
        float mov = distancePerSecond * Time.deltaTime;
        // Moves speed times deltaTime per call. Example: speed 10 at a deltaTime of 0.02 is a step
        // of 0.2, so a remaining 0.15 snaps onto the destination. Arrival returns false.
        if (next.magnitude < mov)
        {
            newPos = destination;
            return false;
        }

        next.Normalize();
        next *= mov;

        newPos = current + next;
        return true;
    }

    public static Vector3 AnimateToPoint(Vector3 current, Vector3 destination, float distancePerSecond)
    {
        Vector3 next = destination - current;

        //Animate towards new location
        float mov = distancePerSecond * Time.deltaTime;
        if (next.magnitude < mov)
        {
            return destination;
        }

        next.Normalize();
        next *= mov;

        return current + next;
    }

    public static Vector3 AnimateLookAtPoint(Vector3 currentCameraPos, ref Vector3 current, Vector3 destination, float distancePerSecond, float maxAngleCos)
    {
        Vector3 newPos;

        // On arrival both `current` and the result become the destination.
        if (!AnimateToPoint(current, destination, distancePerSecond, out newPos))
        {
            current = destination;
            return destination;
        }

        current = newPos;

        Vector3 currentCenter = currentCameraPos - destination;
        Vector3 nextCenter = current - destination;

        // Rotates the destination-to-camera offset toward the destination-to-`current` offset by
        // at most maxAngleCos times deltaTime radians, with its length changing by at most 1. The
        // rotated offset is then added to currentCameraPos.
        Vector3 up = Vector3.RotateTowards(currentCenter, nextCenter, maxAngleCos * Time.deltaTime, 1);

        return currentCameraPos + up;
    }

    public static void InPlaceLerp(ref Vector3 o, ref Vector3 v1, ref Vector3 v2, float T)
	{
		// T is not clamped. Each component reads only its own inputs, so `o` may be the same
		// variable as v1 or v2.
		o.x = v1.x + ((v2.x - v1.x) * T);
		o.y = v1.y + ((v2.y - v1.y) * T);
		o.z = v1.z + ((v2.z - v1.z) * T);
	}

    public static RuntimePlatform Platform
    {
        get
        {
            return Application.platform;
        }
    }

    public static object ReflectedCall(string baseClass, string method, object[] args = null)
    {
        // Scans this assembly for subclasses of the type named baseClass and invokes the first
        // public static method called `method` that it finds. A name that Type.GetType cannot
        // resolve makes IsSubclassOf throw.
        Type[] types = Assembly.GetExecutingAssembly().GetTypes();
        Type baseType = Type.GetType(baseClass);

        foreach (Type t in types)
        {
            if (!t.IsSubclassOf(baseType))
                continue;

            MethodInfo m = t.GetMethod(method);
            if (m != null)
            {
                return m.Invoke(null, args);
            }
        }
        return null;
    }

    static MethodInfo screenResMethod = null;
    public static Resolution ScreenResolution()
    {
        Resolution newRes = Screen.currentResolution;
        newRes.width = Screen.width;
        newRes.height = Screen.height;
        // In the editor, Screen.width can differ from the game view, so the size is read from the
        // editor's UnityStats.screenRes text, which is split on 'x' into width and height. The
        // getter is looked up once and cached.
        if (Application.isEditor)
        {
            if (screenResMethod == null)
            {
                Type statsType = Type.GetType("UnityEditor.UnityStats,UnityEditor");
                if (statsType != null)
                {
                    PropertyInfo info = statsType.GetProperty("screenRes");
                    if (info != null)
                        screenResMethod = info.GetGetMethod();
                }
            }

            if (screenResMethod != null)
            {
                string val = screenResMethod.Invoke(null, null) as string;
                if (!string.IsNullOrEmpty(val))
                {
                    string[] vals = val.Split('x');
                    newRes.width = int.Parse(vals[0]);
                    newRes.height = int.Parse(vals[1]);
                }

            }
        }

        return newRes;
    }
}
