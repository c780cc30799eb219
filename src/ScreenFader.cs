/*
 * Fades the screen to and from a solid color by animating the alpha of m_fadeColor and drawing it
 * while m_drawFade is set. fadeOut and fadeIn first snap to the opposite end state, cancel any
 * running fade, and start a coroutine that moves the alpha over time and updates CurrentFadeState.
 * Awake picks how to draw based on the platform. On Google, Update tints a UI Image. On other
 * platforms, OnPostRender draws a full-screen quad with a material. Instance() finds and caches
 * the single fader in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour {
	
	private Color m_fadeColor;
	public float DefaultFadeTime = 2.0f;
	public Color FadedOutColor = new Color( 0.01f, 0.01f, 0.01f, 1.0f );
	public Color FadedInColor = new Color( 0.01f, 0.01f, 0.01f, 0.0f );
	private Material fadeMaterial = null;
	/// <summary>
	/// Fade coroutines resume after each frame ends. On Google, Awake sets this to null, so they
	/// resume on the next frame instead.
	/// </summary>
	private YieldInstruction fadeInstruction = new WaitForEndOfFrame();
    private FADE_STATE m_currentFadeState = FADE_STATE.FadedIn;
    /// <summary>
    /// Every fade and SetFadedOut turn this on. Only a finished fade-in or SetFadedIn turns it off,
    /// so a completed fade-out stays drawn.
    /// </summary>
    private bool m_drawFade = false;

    private bool m_useUIFader = false;
    [SerializeField] private Image m_uiImage = null;

    public enum FADE_STATE
    {
        FadedIn,
        FadingOut,
        FadedOut,
        FadingIn,
    }

    public FADE_STATE CurrentFadeState
    {
        get { return m_currentFadeState; }
    }

    public bool IsDrawing
    {
        get { return m_drawFade; }
    }

    private static ScreenFader screenFader;

	public static ScreenFader Instance() {
		// Unity's null test also fails for a destroyed cached instance, so the search runs again.
		// If no fader is found, the error is logged and null is returned.
		if ( !screenFader ) {
            screenFader = (ScreenFader)FindObjectOfType( typeof( ScreenFader ) );
			if( !screenFader ){
                Debug.LogError ("There needs to be one active ScreenFader script on a GameObject in your scene..");
			} else {
				return screenFader;
			}
	    }
		return screenFader;
	}

	void Awake () {
        if (GameManager.Instance().CurrentPlatform == GameManager.PLATFORM.Oculus || 
            GameManager.Instance().CurrentPlatform == GameManager.PLATFORM.GearVR ) {
            Debug.Log("Setting ScreenFader Material to == Oculus");
            fadeMaterial = new Material( Shader.Find( "Oculus/Unlit Transparent Color" ) );
        }
        else if( GameManager.Instance().CurrentPlatform == GameManager.PLATFORM.Google )
        {
            if( null == m_uiImage )
            {
                Debug.LogError("No screen fader UI Image found.");
            } else {
                Debug.Log("Setting ScreenFader to UI Image");
            }
            m_useUIFader = true;
            fadeInstruction = null;
        }
        else {
            Debug.Log( "Setting ScreenFader Material to != Oculus" );
            fadeMaterial = new Material( Shader.Find( "Custom/UnlitTransparentColor" ) );
		}
	}

    void OnDestroy()
    {
        if( null != fadeMaterial )
        {
            Destroy( fadeMaterial );
        }
    }

    public void fadeOut( float fadeTime )
    {
        // A second fadeOut during a fade-out is ignored. From any other state the screen first
        // jumps to clear, so calling it while already faded out shows the scene before fading
        // again.
        if ( m_currentFadeState == FADE_STATE.FadingOut )
		    return;		    

        SetFadedIn();

        // Any negative time selects DefaultFadeTime. A time of zero finishes after one frame,
        // because the division gives infinity and Clamp01 caps it at 1.
        fadeTime = ( fadeTime < 0) ? DefaultFadeTime : fadeTime;
        StopAllCoroutines();
        StartCoroutine( FadeOut( fadeTime ));
    }

    public void fadeIn( float fadeTime )
    {
        if( m_currentFadeState == FADE_STATE.FadingIn )
            return;

        SetFadedOut();

        fadeTime = ( fadeTime < 0 ) ? DefaultFadeTime : fadeTime;
        StopAllCoroutines();
        StartCoroutine( FadeIn( fadeTime ) );
    }

    System.Collections.IEnumerator FadeIn( float fadeTime )
    {
        float elapsedTime = 0;
        m_drawFade = true;
        m_currentFadeState = FADE_STATE.FadingIn;
		m_fadeColor = FadedOutColor;

		while ( elapsedTime <= fadeTime ) {
			yield return fadeInstruction;
            elapsedTime += Time.deltaTime;
            // Alpha falls linearly. For example, with fadeTime 2 and 0.5 s elapsed, alpha is 1 -
            // 0.25 = 0.75.
            m_fadeColor.a = 1.0f - Mathf.Clamp01( elapsedTime / fadeTime );
		}
        yield return null;	//need to yield back for one frame afterwards, so that the fader can render properly
		m_drawFade = false;
        m_currentFadeState = FADE_STATE.FadedIn;
	}

	System.Collections.IEnumerator FadeOut( float fadeTime ) {
		float elapsedTime = 0;
        m_drawFade = true;
        m_currentFadeState = FADE_STATE.FadingOut;
		m_fadeColor = FadedInColor;

        while ( elapsedTime <= fadeTime ) {
            yield return fadeInstruction;
            elapsedTime += Time.deltaTime;
            m_fadeColor.a = Mathf.Clamp01( elapsedTime / fadeTime );
        }
        // m_drawFade stays true, so the opaque overlay keeps covering the screen.
        m_currentFadeState = FADE_STATE.FadedOut;
	}

    public void SetFadedOut()
    {
        m_drawFade = true;
        m_fadeColor = FadedOutColor;
        m_fadeColor.a = 1.0f;
        m_currentFadeState = FADE_STATE.FadedOut;
    }

    public void SetFadedIn()
    {
        m_drawFade = false;
        m_fadeColor = FadedOutColor;
        m_fadeColor.a = 0.0f;
        m_currentFadeState = FADE_STATE.FadedIn;
    }

    void Update()
    {
        if ( !m_useUIFader ) {
            return;
        }

        if (m_drawFade)
        {
            m_uiImage.enabled = true;
            m_uiImage.color = m_fadeColor;
        } else {
            m_uiImage.enabled = false;
        }
    }

	/// <summary>
	/// Unity calls this only on a camera's GameObject. LoadOrtho maps 0..1 to the viewport, so the
	/// quad covers the whole screen.
	/// </summary>
	void OnPostRender() {
        if (m_useUIFader) {
            return;
        }

        if ( m_drawFade ) {
			fadeMaterial.color = m_fadeColor;
			fadeMaterial.SetPass( 0 );

			GL.PushMatrix();
			GL.LoadOrtho();// setup some GL matrices

			GL.Color( fadeMaterial.color );
			GL.Begin( GL.QUADS );
            GL.Vertex3(0, 0, -12);
            GL.Vertex3(0, 1, -12);
            GL.Vertex3(1, 1, -12);
            GL.Vertex3(1, 0, -12);
			GL.End();

			GL.PopMatrix();
		}
	}
}
