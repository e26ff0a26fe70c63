/*
 * Wraps the native "SkeletonMotion" library through P/Invoke as one static facade for camera-based
 * body and hand tracking in Unity. Start opens device capture and sets s_bInitDone; until then
 * most wrappers return fixed fallback values instead of calling native code. Update, run once per
 * frame, sets rotation from the device orientation, lazily creates the low or high preview texture
 * with a pinned Color32 buffer, and hands the texture id and buffer address to native code; when
 * native reports a new frame it raises OnPreviewFrameChanged, and OnCameraReady once per Start.
 * Hotspots are mirrored in a static dictionary so OnApplicationPause can stop capture and re-add
 * them on resume. Stop clears this state and frees the textures and pinned handles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;



public class MotionSkeleton
{
	[DllImport ("SkeletonMotion")] private static extern float _getBodyX();
	[DllImport ("SkeletonMotion")] private static extern float _getHeadX();
	[DllImport ("SkeletonMotion")] private static extern float _getHeadY();
	[DllImport ("SkeletonMotion")] private static extern float _getRHandX();
	[DllImport ("SkeletonMotion")] private static extern float _getRHandY();
	[DllImport ("SkeletonMotion")] private static extern float _getLHandX();
	[DllImport ("SkeletonMotion")] private static extern float _getLHandY();

	[DllImport ("SkeletonMotion")] private static extern float _getCaptureFPS();
	[DllImport ("SkeletonMotion")] private static extern float _getVersionLib();

	[DllImport ("SkeletonMotion")] private static extern void _changeSettings(int minNbPixel, int thresholdGeneral);
	[DllImport ("SkeletonMotion")] private static extern bool _isComputeDiff();
	[DllImport ("SkeletonMotion")] private static extern void _setMode(int mode);


	[DllImport ("SkeletonMotion")] private static extern int _StartDeviceCapture ();
	[DllImport ("SkeletonMotion")] private static extern int _StopDeviceCapture ();

	/// <summary>
	/// The wrappers below treat a return value of 1 from either texture update call as a new frame
	/// having been written.
	/// </summary>
	[DllImport ("SkeletonMotion")] private static extern int _UpdateTexture(IntPtr outcolors, int width, int height, float time);
	[DllImport ("SkeletonMotion")] private static extern int _UpdateTextureEx(int texId, IntPtr outcolors, int width, int height, float time);
	[DllImport ("SkeletonMotion")] private static extern int _getOutputWidth();
	[DllImport ("SkeletonMotion")] private static extern int _getOutputHeight();
	[DllImport ("SkeletonMotion")] private static extern int _getHighOutputWidth();
	[DllImport ("SkeletonMotion")] private static extern int _getHighOutputHeight();
	[DllImport ("SkeletonMotion")] private static extern void _EnableHighPreview(int state);



	[DllImport ("SkeletonMotion")] private static extern float _getWidthBody();
	[DllImport ("SkeletonMotion")] private static extern float _getActBody(int duration);
	[DllImport ("SkeletonMotion")] private static extern float _getActBodyC(int duration);
	[DllImport ("SkeletonMotion")] private static extern float _getActRHandX(int duration);
	[DllImport ("SkeletonMotion")] private static extern float _getActRHandY(int duration);
	[DllImport ("SkeletonMotion")] private static extern int _getActisRHandUp(int duration);
	[DllImport ("SkeletonMotion")] private static extern float _getActLHandX(int duration);
	[DllImport ("SkeletonMotion")] private static extern float _getActLHandY(int duration);
	[DllImport ("SkeletonMotion")] private static extern int _getActisLHandUp(int duration);
	[DllImport ("SkeletonMotion")] public static extern int _getActisRHandRight(int duration);
	[DllImport ("SkeletonMotion")] public static extern int _getActisLHandLeft (int duration);
	[DllImport ("SkeletonMotion")] public static extern void _reset();

	[DllImport ("SkeletonMotion")] public static extern float _getGlobalActivity();

	[DllImport ("SkeletonMotion")] private static extern int _addHotSpot(float x1, float y1, float x2, float y2);
	[DllImport ("SkeletonMotion")] private static extern int _updateHotSpot(int hotspotID, float x1, float y1, float x2, float y2);
	[DllImport ("SkeletonMotion")] private static extern int _removeHotSpot(int hotspotID);
	[DllImport ("SkeletonMotion")] private static extern float _testHotSpot(int hotspotID);

	[DllImport ("SkeletonMotion")] private static extern float _setTypeDiff(int type);
	[DllImport ("SkeletonMotion")] private static extern void _setOutputDisplayType(int type);
	[DllImport ("SkeletonMotion")] private static extern void _setRotate180(int rotate);

	[DllImport ("SkeletonMotion")] private static extern float _getBoundX1();
	[DllImport ("SkeletonMotion")] private static extern float _getBoundX2();
	[DllImport ("SkeletonMotion")] private static extern float _getBoundY1();
	[DllImport ("SkeletonMotion")] private static extern float _getBoundY2();

	[DllImport ("SkeletonMotion")] private static extern bool _handsRaise();
	[DllImport ("SkeletonMotion")] private static extern float _getGapLeft();
	[DllImport ("SkeletonMotion")] private static extern float _getGapRight();


	public enum CameraCheck
	{
		CHECK_NOT = 0,
		CHECK_DONE = 1,
		CHECK_IN_BUILD = 2,
	};

	/// <summary>
	/// The values are distinct bits and can be combined with |; setMode passes the whole mask to
	/// native code and also tests the two DIFF_HOTSPOTS bits itself.
	/// </summary>
	[System.Flags]
	public enum Mode
	{
		MODE_FULL				= 1,
		MODE_SHORT				= 2,
		MODE_DEBUG				= 4,
		DIFF_HOTSPOTS_FREEZE	= 8,
		DIFF_HOTSPOTS_SIMPLE	= 16,
		CALIBRATION_FLAP_COUNT	= 32,
		CALIBRATION_SUCCESS		= 64,
	};

	/// <summary>
	/// Pinned handles keep the Color32 arrays at fixed addresses so native code can write pixels
	/// through AddrOfPinnedObject; they are allocated in the Create*VideoCapture methods and freed
	/// in the Release*VideoCapture methods.
	/// </summary>
	static GCHandle m_LowPixelsHandle;
	static GCHandle m_HighPixelsHandle;

	/// <summary>
	/// Set by Start and cleared by Stop; nearly every public wrapper checks it before calling
	/// native code.
	/// </summary>
	private static bool s_bInitDone = false;
	/// <summary>
	/// True selects the low-resolution texture and buffer, false the high-resolution pair; Stop
	/// resets it to true.
	/// </summary>
	private static bool m_LowPreviewTexture = true;
	private static Texture2D m_LowTexture = null;
	private static Color32[] m_LowPixels = null;
	private static Color32[] m_HighPixels = null;
	private static Texture2D m_HighTexture = null;
	/// <summary>
	/// Set by Start and EnableHighPreview and cleared by Update; GetPreviewTexture calls Update
	/// while it is set so the texture exists before it is returned.
	/// </summary>
	private static bool updtRequired = true;
	/// <summary>
	/// Cached copy of the last value given to setOutputDisplayType, since the native side only has
	/// a setter.
	/// </summary>
	private static int _outputType = 0;

	/// <summary>
	/// Keeps the rectangle as x, y, width, height alongside the native id so the hotspot can be
	/// registered again after a resume.
	/// </summary>
	private class HotspotData
	{
		public int id;
		public Rect rect = new Rect();
	}

	/// <summary>
	/// Keyed by the native id returned when the hotspot was first added.
	/// </summary>
	static Dictionary<int, HotspotData> s_hotspotsList = new Dictionary<int, HotspotData>();

	public static Action OnPreviewFrameChanged;
	public static Action<Texture2D> OnPreviewTextureChanged;
	public static Action OnCameraReady;


	/// <summary>
	/// Holds the preview mode in effect when the app paused, because Stop resets
	/// m_LowPreviewTexture to true.
	/// </summary>
	private static bool s_prevLowPreviewTexture = false;
	public static bool isActive()
	{
		return s_bInitDone;
	}

	/// <summary>
	/// Tells a paused-while-running session apart from a stopped one, so pausing or resuming after
	/// Stop does nothing.
	/// </summary>
	private static bool s_bRunning = false;
	public static void OnApplicationPause(bool a_Pause)
	{
		if(!s_bRunning)
		{
			return;
		}

		if(a_Pause)
		{
			// Stop clears s_hotspotsList and sets s_bRunning false, so the dictionary is swapped
			// for an empty one around the call, restored afterwards, and running is set back to
			// true so the resume branch restarts capture.
			s_prevLowPreviewTexture = m_LowPreviewTexture;

			Dictionary<int, HotspotData> savedHotspots = s_hotspotsList;
			s_hotspotsList = new Dictionary<int, HotspotData>();

			Stop();

			s_hotspotsList = savedHotspots;
			s_bRunning = true;
		}
		else
		{
			
			// After Stop the mode is low, so when the saved mode was low EnableHighPreview(false)
			// returns early and the texture-changed event must be raised here; when it was high,
			// EnableHighPreview switches and raises the event itself.
			Start();

			EnableHighPreview(!s_prevLowPreviewTexture);
			if(s_prevLowPreviewTexture && OnPreviewTextureChanged != null)
			{
				OnPreviewTextureChanged(GetPreviewTexture());
			}

			// Each stored rectangle is turned back into corners (x + width, y + height) and
			// re-registered; the returned native id replaces hotspot.id while the dictionary key
			// stays the one from the first registration.
			foreach(KeyValuePair<int, HotspotData> entry in s_hotspotsList)
			{
				entry.Value.id = _addHotSpot(entry.Value.rect.x, entry.Value.rect.y, (entry.Value.rect.x+entry.Value.rect.width), (entry.Value.rect.y+entry.Value.rect.height));
			}

			s_bRunning = true;
		}
	}

	/// <summary>
	/// Returns false if already started or if native capture start returns a negative value;
	/// clearing firstFrameDisplayed lets OnCameraReady fire again on this session's first frame.
	/// </summary>
	public static bool Start() 
	{
		if(s_bInitDone) 
		{ 
			ShowPluginAlert("MotionSkeleton is already started");
			return false; 
		}
		firstFrameDisplayed = false;
		if (StartDeviceCapture () < 0) { return false; }

		s_bInitDone = true;
		updtRequired = true;
		s_bRunning = true;

		// ShowPluginAlert only logs in the OSX or Windows editor.
		ShowPluginAlert("MotionSkeleton started");
		ShowPluginAlert("Version Lib : " + getVersionLib().ToString());

		return true; 
	}


	/// <summary>
	/// Clears the hotspots and stops native capture, then releases both textures and their pinned
	/// buffers; because s_bInitDone is cleared first the method always returns true.
	/// </summary>
	public static bool Stop() 
	{
		s_bInitDone = false; 
		s_hotspotsList.Clear();
		StopDeviceCapture ();
		firstFrameDisplayed = false;
		ReleaseLowVideoCapture();
		ReleaseHighVideoCapture();

		s_bRunning = false;
		m_LowPreviewTexture = true;

		ShowPluginAlert("MotionSkeleton stopped");
		return (!s_bInitDone); 
	}



	static bool firstFrameDisplayed = false;


	/// <summary>
	/// Does nothing when the requested mode is already active; otherwise resets native state, tells
	/// native code 0 for low or 1 for high, and marks an update as required so GetPreviewTexture
	/// runs Update and creates the texture before listeners receive it. The texture of the other
	/// mode is kept and reused if the mode is switched back.
	/// </summary>
	public static void EnableHighPreview(bool state)
	{
		if(m_LowPreviewTexture == (!state))
		{
			return;
		}

		Reset ();

		m_LowPreviewTexture = !state;
		_EnableHighPreview(m_LowPreviewTexture?0:1);


		updtRequired = true;

		if(OnPreviewTextureChanged != null)
		{
			OnPreviewTextureChanged(GetPreviewTexture());
		}
		Update();
	}

	public static bool isHighPreviewEnabled()
	{
		return (!m_LowPreviewTexture);
	}


	/// <summary>
	/// Only LandscapeLeft (0) and LandscapeRight (1) change the native rotation; any other
	/// orientation keeps the last setting.
	/// </summary>
	public static void Update()
	{
		if(!s_bInitDone) { return; }

		if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
        {
			_setRotate180(0);
        }
		else if(Input.deviceOrientation == DeviceOrientation.LandscapeRight)
		{
			_setRotate180(1);
		}

		updtRequired = false;

		// Creation returns null while native output dimensions are zero or negative, so it is
		// attempted again on the next Update.
		if(m_LowPreviewTexture && m_LowTexture == null) 
		{
			CreateLowVideoCapture ();
		}
		if((!m_LowPreviewTexture) && m_HighTexture == null) 
		{
			CreateHighVideoCapture ();
		}

		if(m_LowPreviewTexture)
		{
			if(m_LowTexture)
			{
				UpdateTexture(m_LowTexture.GetNativeTextureID(), m_LowPixelsHandle.AddrOfPinnedObject(), m_LowTexture.width, m_LowTexture.height, Time.deltaTime);
			}
		}
		else
		{
			if(m_HighTexture)
			{
				UpdateTexture(m_HighTexture.GetNativeTextureID(), m_HighPixelsHandle.AddrOfPinnedObject(), m_HighTexture.width, m_HighTexture.height, Time.deltaTime);
			}
		}
	}


	/// <summary>
	/// Copies the pinned buffer of the current mode into its texture and uploads it with Apply.
	/// </summary>
	static void ForceTextureSynch()
	{


		if(m_LowPreviewTexture)
		{
			if(m_LowTexture)
			{
				m_LowTexture.SetPixels32 (m_LowPixels,0);
				m_LowTexture.Apply ();
			}
		}
		else
		{
			if(m_HighTexture)
			{
				m_HighTexture.SetPixels32 (m_HighPixels,0);
				m_HighTexture.Apply ();
			}
		}
	}

	/// <summary>
	/// Returns the live pinned array itself, which native code keeps writing on later updates; null
	/// when the current mode's buffer has not been created.
	/// </summary>
	public static Color32[] GetTextureColor()
	{
		ForceTextureSynch ();

		if(m_LowPreviewTexture)
		{
			if (m_LowPixels != null) { return m_LowPixels; }
		}
		else
		{
			if (m_HighPixels != null) { return m_HighPixels; }
		}

		return null;
	}

	/// <summary>
	/// Returns null when not started or when native output size is not positive. GetPixels32 yields
	/// width*height elements, for example 19200 for 160x120, and pinning that array lets its
	/// address be passed to native code.
	/// </summary>
	static Texture2D CreateLowVideoCapture ()
	{
		if (!s_bInitDone) 
		{
			ShowPluginAlert("MotionSkeleton MUST be started");
			return null;
		}

		if (_getOutputWidth () <= 0 || _getOutputHeight () <= 0) { return null; }

		m_LowTexture = new Texture2D (_getOutputWidth (), _getOutputHeight (), TextureFormat.ARGB32, false);
		m_LowTexture.filterMode = FilterMode.Bilinear;
		m_LowTexture.Apply ();

		m_LowPixels = m_LowTexture.GetPixels32 ();
		m_LowPixelsHandle = GCHandle.Alloc (m_LowPixels, GCHandleType.Pinned);


		return m_LowTexture;
	}

	static Texture2D CreateHighVideoCapture ()
	{
		if (!s_bInitDone) 
		{
			ShowPluginAlert("MotionSkeleton MUST be started");
			return null;
		}

		if (_getHighOutputWidth () <= 0 || _getHighOutputHeight () <= 0) { return null; }

		// The fifth argument creates the high-resolution texture in linear color space; unlike the
		// low texture no filter mode is set.
		m_HighTexture = new Texture2D (_getHighOutputWidth (), _getHighOutputHeight (), TextureFormat.ARGB32, false,true);
		m_HighTexture.Apply ();

		m_HighPixels = m_HighTexture.GetPixels32 ();
		m_HighPixelsHandle = GCHandle.Alloc (m_HighPixels, GCHandleType.Pinned);


		return m_HighTexture;
	}

	/// <summary>
	/// The handle is freed only when a texture exists, because it is allocated together with the
	/// texture.
	/// </summary>
	static void ReleaseLowVideoCapture ()
	{
		if (m_LowTexture != null) {
			m_LowPixelsHandle.Free ();
			UnityEngine.Object.Destroy (m_LowTexture);
		}
		m_LowPixels = null;
		m_LowTexture = null;
	}

	static void ReleaseHighVideoCapture ()
	{
		if (m_HighTexture != null) {
			m_HighPixelsHandle.Free ();
			UnityEngine.Object.Destroy (m_HighTexture);
		}
		m_HighPixels = null;
		m_HighTexture = null;
	}


	/// <summary>
	/// Can return null after Start when the current mode's texture could not be created yet.
	/// </summary>
	public static Texture2D GetPreviewTexture()
	{
		if(!s_bInitDone) 
		{ 
			ShowPluginAlert("MotionSkeleton MUST be started");
			return null; 
		}

		if(updtRequired) { Update(); }

		return m_LowPreviewTexture?m_LowTexture:m_HighTexture;
	}

	public static void ShowPluginAlert (string message)
	{
		if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			Debug.Log (message);
		}
	}

	/// <summary>
	/// Before Start each head, body and hand position getter returns 0.5f.
	/// </summary>
	public static float getBodyX ()
	{
		if (!s_bInitDone) { return 0.5f; }
		return _getBodyX ();
	}

	public static float getHeadX ()
	{
		if (!s_bInitDone) { return 0.5f; }
		return _getHeadX ();
	}

	public static float getHeadY ()
	{
		if (!s_bInitDone) { return 0.5f; }
		return _getHeadY ();
	}

	public static float getLHandX ()
	{
		if (!s_bInitDone) { return 0.5f; }
		return _getLHandX ();
	}

	public static float getLHandY ()
	{
		if (!s_bInitDone) { return 0.5f; }
		return _getLHandY ();
	}

	public static float getRHandX ()
	{
		if (!s_bInitDone) { return 0.5f; }
		return _getRHandX ();
	}

	public static float getRHandY ()
	{
		if (!s_bInitDone) { return 0.5f; }
		return _getRHandY ();
	}

	public static float getCaptureFPS ()
	{
		if (!s_bInitDone) { return 0.0f; }
		return _getCaptureFPS();
	}

	public static float getVersionLib ()
	{
		if (!s_bInitDone) { return 0.0f; }
		return _getVersionLib();
	}

	public static void changeSettings (int minNbPixel, int thresholdGeneral)
	{
		if (!s_bInitDone) { return; }
		_changeSettings(minNbPixel, thresholdGeneral);
	}

	public static bool isComputeDiff ()
	{
		if (!s_bInitDone) { return false; }
		return _isComputeDiff();
	}

	/// <summary>
	/// Example: MODE_FULL | DIFF_HOTSPOTS_FREEZE is 9, so _setMode(9) runs and then
	/// _setTypeDiff(1); with both DIFF bits set the SIMPLE check runs last and type 0 is applied.
	/// </summary>
	public static void setMode(Mode mode)
	{
		if (!s_bInitDone) { return; }
		_setMode((int)mode);
		if((mode & Mode.DIFF_HOTSPOTS_FREEZE) == Mode.DIFF_HOTSPOTS_FREEZE) { _setTypeDiff(1); }
		if((mode & Mode.DIFF_HOTSPOTS_SIMPLE) == Mode.DIFF_HOTSPOTS_SIMPLE) { _setTypeDiff(0); }
	}

	/// <summary>
	/// Returns the local stub's value 1, the same as CameraCheck.CHECK_DONE.
	/// </summary>
	public static int CameraCheckDone()
	{
		return _CameraCheckDone();
	}

	/// <summary>
	/// Calls a local method with an empty body.
	/// </summary>
	public static void TriggerCameraPermission()
	{
		_TriggerCameraPermission();
	}

	static int StartDeviceCapture ()
	{
		return _StartDeviceCapture ();
	}

	static int StopDeviceCapture ()
	{
		return _StopDeviceCapture ();
	}

	/// <summary>
	/// Reset and getGlobalActivity call native code without checking whether capture was started.
	/// </summary>
	public static void Reset()
	{
		_reset();
	}

	public static float getGlobalActivity()
	{
		return _getGlobalActivity();
	}

	/// <summary>
	/// On a new frame, OnPreviewFrameChanged fires every time and OnCameraReady only on the first
	/// frame since Start.
	/// </summary>
	private static void UpdateTexture (int texId, IntPtr outcolors, int width, int height, float time)
	{
		if (!s_bInitDone) 
		{ 
			return; 
		}
		if(_UpdateTextureEx(texId, outcolors, width, height, time) == 1)
		{
			if(OnPreviewFrameChanged != null)
			{
				OnPreviewFrameChanged();
			}
			if(!firstFrameDisplayed)
			{
				firstFrameDisplayed = true;
				if(OnCameraReady != null)
				{
					OnCameraReady();
				}
			}
		}
	}
	/// <summary>
	/// Same flow as the overload above but through the native call that takes no texture id.
	/// </summary>
	private static void UpdateTexture (IntPtr outcolors, int width, int height, float time)
	{
		if (!s_bInitDone) 
		{ 
			return; 
		}
		if(_UpdateTexture(outcolors, width, height, time) == 1)
		{
			if(OnPreviewFrameChanged != null)
			{
				OnPreviewFrameChanged();
			}
			if(!firstFrameDisplayed)
			{
				firstFrameDisplayed = true;
				if(OnCameraReady != null)
				{
					OnCameraReady();
				}
			}
		}
	}




	/// <summary>
	/// Before Start the body width getter returns 0.25f.
	/// </summary>
	public static float getWidthBody ()
	{
		if (!s_bInitDone) { return 0.25f; }
		return _getWidthBody();
	}

	public static float getActBody (int duration)
	{
		if (!s_bInitDone) { return 0.0f; }
		return _getActBody(duration);
	}

	/// <summary>
	/// Returns the native value only when global activity is larger; for example 0.3 with global
	/// 0.5 gives 0.3, while 0.3 with global 0.2 gives 0.
	/// </summary>
	public static float getActBodyC (int duration)
	{
		if (!s_bInitDone) { return 0.0f; }
		float act = _getActBodyC(duration);
		if(getGlobalActivity() > act)
		{
			return act;
		}
		return 0.0f;
	}

	public static float getActRHandX (int duration)
	{
		if (!s_bInitDone) { return 0.0f; }
		return _getActRHandX(duration);
	}

	public static float getActRHandY (int duration)
	{
		if (!s_bInitDone) { return 0.0f; }
		return _getActRHandY(duration);
	}

	/// <summary>
	/// The int-returning activity getters return 0 before Start.
	/// </summary>
	public static int getActisRHandUp (int duration)
	{
		if (!s_bInitDone) { return 0; }
		return _getActisRHandUp(duration);
	}

	public static float getActLHandX (int duration)
	{
		if (!s_bInitDone) { return 0.0f; }
		return _getActLHandX(duration);
	}

	public static float getActLHandY (int duration)
	{
		if (!s_bInitDone) { return 0.0f; }
		return _getActLHandY(duration);
	}

	public static int getActisLHandUp (int duration)
	{
		if (!s_bInitDone) { return 0; }
		return _getActisLHandUp(duration);
	}

	public static int getActisLHandLeft (int duration)
	{
		if (!s_bInitDone) { return 0; }
		return _getActisLHandLeft(duration);
	}

	public static int getActisRHandRight (int duration)
	{
		if (!s_bInitDone) { return 0; }
		return _getActisRHandRight(duration);
	}

	/// <summary>
	/// Bound and gap getters return 0 before Start.
	/// </summary>
	public static float getBoundX1()
	{
		if (!s_bInitDone) { return 0.0f; }
		return _getBoundX1();
	}

	public static float getBoundX2()
	{
		if (!s_bInitDone) { return 0.0f; }
		return _getBoundX2();
	}

	public static float getBoundY1()
	{
                if (!s_bInitDone) { return 0.0f; }
		return _getBoundY1();
	}

	public static float getBoundY2()
	{
		if (!s_bInitDone) { return 0.0f; }
		return _getBoundY2();
	}

	public static float getGapLeft()
	{
                if (!s_bInitDone) { return 0.0f; }
		return _getGapLeft();
	}

	public static float getGapRight()
	{
                if (!s_bInitDone) { return 0.0f; }
		return _getGapRight();
	}

	public static bool HandsRaise()
	{
		if(!s_bInitDone) { return false; }
		return _handsRaise();
	}

	public static int getOutputDisplayType()
	{
		return _outputType;
	}

	/// <summary>
	/// Not gated by Start, so the value is cached and forwarded even while stopped.
	/// </summary>
	public static void setOutputDisplayType(int type)
	{
		_outputType = type;
		_setOutputDisplayType(type);
	}

	/// <summary>
	/// Corners are stored as a Rect, for example (0.1, 0.2, 0.4, 0.6) becomes x 0.1, y 0.2, width
	/// 0.3, height 0.4. Returns 0 before Start; Dictionary.Add throws if native code returns an id
	/// already in the list.
	/// </summary>
	public static int addHotSpot (float x1, float y1, float x2, float y2)
	{
		if (!s_bInitDone) { return 0; }
		HotspotData hotspot = new HotspotData();
		hotspot.id = _addHotSpot(x1, y1, x2, y2);
		hotspot.rect = new Rect(x1, y1, (x2-x1), (y2-y1));
		s_hotspotsList.Add(hotspot.id, hotspot);
		return hotspot.id;
	}

	/// <summary>
	/// The stored rectangle is changed before the native call, so it keeps the new values even when
	/// native returns -1 and the method returns false.
	/// </summary>
	public static bool updateHotSpot (int hotspotID, float x1, float y1, float x2, float y2)
	{
		if (!s_bInitDone) { return false; }
		HotspotData hotspot;
		if(s_hotspotsList.TryGetValue(hotspotID, out hotspot))
		{
			hotspot.rect.x = x1;
			hotspot.rect.y = y1;
			hotspot.rect.width = (x2-x1);
			hotspot.rect.height = (y2-y1);
			return (_updateHotSpot (hotspot.id, x1, y1, x2, y2) == -1) ? false : true;
		}
		return false;
	}

	/// <summary>
	/// The entry is removed from the dictionary before the native call, so it is gone even when
	/// native returns -1.
	/// </summary>
	public static bool removeHotSpot (int hotspotID)
	{
		if (!s_bInitDone) { return false; }
		HotspotData hotspot;
		if(s_hotspotsList.TryGetValue(hotspotID, out hotspot))
		{
			s_hotspotsList.Remove(hotspotID);
			return (_removeHotSpot(hotspot.id) == -1) ? false : true;
		}
		return false;
	}

	/// <summary>
	/// Unknown ids and a stopped session both give 0.
	/// </summary>
	public static float testHotSpot (int hotspotID)
	{
		if (!s_bInitDone) { return 0.0f; }
		HotspotData hotspot;
		if(s_hotspotsList.TryGetValue(hotspotID, out hotspot))
		{
			return _testHotSpot(hotspot.id);
		}
		return 0.0f;
	}


	static int _CameraCheckDone()
	{
		return 1;
	}
	static void _TriggerCameraPermission()
	{

	}
}
