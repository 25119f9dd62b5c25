using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Forces the game (and optionally PC build) to use a portrait aspect ratio.
/// 
/// Attach to any GameObject in the first scene (e.g. "GameManager" / "Bootstrap").
/// It will persist (DontDestroyOnLoad) and enforce portrait identical to 9:16.
///
/// Notes:
/// - Mobile: Player settings "Allowed Orientations" is the most reliable, but this script also enforces at runtime.
/// - PC: Fullscreen aspect cannot be "locked" by a script directly; we can at least set resolution to a portrait target and
///       render the game inside a letterboxed/pillarboxed viewport to emulate black bars.
/// </summary>
[DisallowMultipleComponent]
public class ForcePortraitAspect : MonoBehaviour
{
    [Header("Target Aspect (Width : Height)")]
    public int targetWidth = 9;
    public int targetHeight = 16;

    [Header("PC Window Size (9:16)")]
    public int pcWindowHeight = 900;        // height in pixels; width = height * 9/16
    public bool forceWindowedOnPC = true;   // if true, PC will start windowed and keep portrait-ish resolution

    [Header("Behavior")]
    [Tooltip("Re-apply when scene changes (recommended).")]
    public bool applyOnSceneLoaded = true;

    [Tooltip("If true, will apply every frame (safe but a bit wasteful).")]
    public bool applyEveryFrame = true;

    [Tooltip("If true, only re-apply when resolution changes.")]
    public bool applyOnlyWhenResolutionChanged = true;

    // Normalized viewport rect of the enforced portrait area.
    // You can consume this rect from UI or gameplay logic if needed.
    public static Rect SafeRect01 { get; private set; } = new Rect(0, 0, 1, 1);

    private float _targetAspect;
    private Camera _cam;

    private int _lastW;
    private int _lastH;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        _targetAspect = (float)targetWidth / targetHeight;

        if (applyOnSceneLoaded)
            SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        if (applyOnSceneLoaded)
            SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void Start()
    {
        ApplyOrientation();
        ApplyPCWindowMode();
        GrabMainCamera();
        ApplyCameraAspect();
    }

    private void OnEnable()
    {
        GrabMainCamera();
        ApplyCameraAspect();
    }

    private void Update()
    {
        if (!applyEveryFrame) return;

        if (applyOnlyWhenResolutionChanged)
        {
            if (Screen.width == _lastW && Screen.height == _lastH && _cam != null)
                return;
        }

        ApplyOrientation();
        ApplyPCWindowMode();
        GrabMainCamera();
        ApplyCameraAspect();
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        GrabMainCamera();
        ApplyCameraAspect();
    }

    private void ApplyOrientation()
    {
        // Mobile portrait-only
#if UNITY_ANDROID || UNITY_IOS
        Screen.orientation = ScreenOrientation.Portrait;
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
#endif
    }

    private void ApplyPCWindowMode()
    {
        if (!forceWindowedOnPC) return;

#if UNITY_STANDALONE || UNITY_EDITOR
        int w = Mathf.RoundToInt(pcWindowHeight * _targetAspect);
        int h = pcWindowHeight;

        // If player is fullscreen, PC commonly can't be truly pillarboxed reliably.
        // Best effort: switch to windowed and set target resolution.
        if (Screen.width != w || Screen.height != h || Screen.fullScreen)
        {
            Screen.SetResolution(w, h, false);
        }
#endif
    }

    private void GrabMainCamera()
    {
        if (_cam == null || !_cam.gameObject.activeInHierarchy)
            _cam = Camera.main;
    }

    private void ApplyCameraAspect()
    {
        _lastW = Screen.width;
        _lastH = Screen.height;

        if (_cam == null)
        {
            GrabMainCamera();
            if (_cam == null) return;
        }

        float currentAspect = (float)Screen.width / Screen.height;
        float scale = currentAspect / _targetAspect;

        Rect r;

        if (scale < 1f)
        {
            // Too narrow (phone taller than target): letterbox (bars top/bottom)
            r = new Rect(0f, (1f - scale) * 0.5f, 1f, scale);
        }
        else
        {
            // Too wide (tablet or PC wide window): pillarbox (bars left/right)
            float invScale = 1f / scale;
            r = new Rect((1f - invScale) * 0.5f, 0f, invScale, 1f);
        }

        _cam.rect = r;
        SafeRect01 = r;
    }
}
