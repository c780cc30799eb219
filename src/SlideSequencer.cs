/*
 * Shows a series of slide objects one at a time. While it exists, it keeps VR interaction disabled
 * and stays registered with the GameManager. The first slide can advance by itself once loading
 * ends. Any slide can advance through a primary-button request that VRInterface turns into a
 * SwitchSlide call. Past the last slide it snaps the fader to faded-out, recenters, and destroys
 * itself, and its OnDestroy then re-enables interaction.
 */
using UnityEngine;
using System.Collections;

public class SlideSequencer : MonoBehaviour {

    [SerializeField] private bool m_firstSlideWaitsForLoad = false;
    [SerializeField] private bool m_usePrimaryButton = false;
    [SerializeField] private GameObject[] m_slidesToShow = null;
    private int m_currentSlide = 0;
    private bool m_isActive = false;
    /// <summary>
    /// Static, so every sequencer shares the GameManager reference set in Awake.
    /// </summary>
    private static GameManager m_gameManager = null;

    public bool IsActive
    {
        get { return m_isActive; }
    }

    void Awake()
    {
        m_gameManager = GameManager.Instance();
        m_gameManager.VRInterface.SetInteraction( VRInterface.INTERACTION.Disable );
        m_gameManager.SlideSequencer = this;
    }

    void Start()
    {
        foreach ( GameObject slide in m_slidesToShow )
            slide.SetActive( false );
        m_isActive = true;
        // m_slidesToShow needs at least one entry, because slide 0 is always shown here.
        m_slidesToShow[ 0 ].SetActive( true );
    }

    void Update()
    {
        // m_currentSlide is 0 only before the first switch, so this automatic advance happens at
        // most once.
        if (m_currentSlide == 0 && m_firstSlideWaitsForLoad && !m_gameManager.LevelIsLoading)
        {
            SwitchSlide();
        }
        else if (m_gameManager.PrimaryButton && m_usePrimaryButton)
        {
            // Only requests the switch. VRInterface throttles the request and calls SwitchSlide
            // from its own update.
            m_gameManager.VRInterface.SetSwitchSlide();
        }
    }

    void OnDestroy()
    {
        m_isActive = false;
        m_gameManager.VRInterface.SetInteraction( VRInterface.INTERACTION.Enable );
        m_gameManager.SlideSequencer = null;
    }

    public void SwitchSlide()
    {
        bool isDone = false;
        for ( int index = 0; index < m_slidesToShow.Length; index++ )
        {
            if( m_slidesToShow[ index ].activeSelf )
            {
                m_slidesToShow[ index ].SetActive( false );
                if( (index + 1) < m_slidesToShow.Length )
                {
                    m_slidesToShow[ index + 1 ].SetActive( true );
                    isDone = true;
                    m_currentSlide = index + 1;
                }
                break;
            }
        }

        if( isDone )
            return;
        // Reached when the last slide was active or no slide was. For example, with 3 slides and
        // slide 2 showing, 3 is not below 3, so the sequence ends.
        m_currentSlide = m_slidesToShow.Length;
        
		GameManager.ScreenFader.SetFadedOut();
        m_gameManager.VrRecenter();
        StartCoroutine( _IsFinished() );
    }

    IEnumerator _IsFinished()
    {
        yield return new WaitForSeconds( 0.25f );
        Destroy( gameObject );
    }

    public void GotoSite( string site )
    {
        Application.OpenURL( site );
    }
}
