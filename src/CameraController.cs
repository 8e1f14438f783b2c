/*
 * Moves the camera in whole-screen steps so it frames the screen the player stands on, and when
 * that screen's row falls in a level's height range, shows the level's title and crossfades to its
 * music. Update maps the player's position to a screen grid anchored at the camera's starting
 * view, steps the camera, and calls ChangeScreen. ChangeScreen picks the level and starts the
 * LevelTitle and MusicChange coroutines. b_activeTransition and queuedLevel hand titles from one
 * LevelTitle run to the next, and activeSong, fadingSong and musicCoroutine let a new crossfade
 * take over from a running one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.Events;
using TMPro;

public class CameraController : MonoBehaviour
{
    Camera myCamera;
    GameObject playerObject;

    [Tooltip("Width/Height of this camera to screen size, needed since PixelPerfectCamera viewport does not accurately reflect scaled size")]
    public Vector2 cameraDimensions = new Vector2(16, 9);

    public Vector3 viewport;
    /// <summary>
    /// Corners of the camera's view at the time Awake runs; the screen grid is measured from
    /// bottomLeftStart.
    /// </summary>
    Vector2 bottomLeftStart;
    Vector2 topRightStart;
    /// <summary>
    /// Grid cell the camera currently shows, counted in whole screens from the starting view.
    /// </summary>
    public Vector2 currentScreen = new Vector2(0, 0);
    //levels
    public TextMeshProUGUI titleText;
    /// <summary>
    /// Level whose height range holds the current screen row; ChangeScreen sets it, and LevelTitle
    /// checks it to stop early.
    /// </summary>
    SerializableLevel currentLevel;
    bool b_activeTransition = false;

    /// <summary>
    /// Lets the first frame on which the player is already inside the current screen still call
    /// ChangeScreen, so the starting level gets its title and music.
    /// </summary>
    bool b_gameStart = true;

    public List<SerializableLevel> levels;
    SerializableLevel queuedLevel;
    SerializableLevel lastShownLevel;
    [SerializeField]
    AudioSource activeSong;
    AudioSource fadingSong;
    Coroutine musicCoroutine;

#region Events
    [Header("Events")]
    [Space]
    public UnityEvent<int> changedScreen;
#endregion
    
    public void Awake()
    {
        myCamera = GetComponent<Camera>();
        playerObject = FindObjectOfType<Player>().gameObject;

        // Computed from the transform in Awake, so the grid stays fixed to where the camera began
        // even after it moves.
        bottomLeftStart = new Vector2(transform.position.x - cameraDimensions.x / 2, transform.position.y - cameraDimensions.y / 2);
        topRightStart = new Vector2(transform.position.x + cameraDimensions.x / 2, transform.position.y + cameraDimensions.y / 2);
    }

    public void Start()
    {
    }

    void Update()
    {
        //Assume camera's size everywhere.
        var playerScreen = new Vector2(x: Mathf.FloorToInt((playerObject.transform.position.x - bottomLeftStart.x) / cameraDimensions.x), y: Mathf.FloorToInt((playerObject.transform.position.y - bottomLeftStart.y) / cameraDimensions.y));
        // playerScreen is the player's floored cell. For example, with dimensions (16, 9) and the
        // camera starting at (0, 0), bottomLeftStart is (-8, -4.5). A player at x = 10 then gives
        // (10 + 8) / 16 = 1.125, which is cell 1, so viewport.x = 1 while currentScreen.x is 0.
        viewport = playerScreen - currentScreen;
        if (viewport.x < 0 || viewport.x > 0 || viewport.y < 0 || viewport.y > 0)
        {
            // Steps use these fixed sizes rather than cameraDimensions; they match its default of
            // 16 by 9.
            const float x_length = 16;
            const float y_length = 9;
            if (viewport.y < 0)
            {
                int num = Mathf.FloorToInt(viewport.y);
                transform.position = new Vector3(transform.position.x, transform.position.y + num * y_length, transform.position.z);
                currentScreen = new Vector2(currentScreen.x, currentScreen.y + num);
                // After each step, viewport is refilled with the player's viewport-space position
                // from the moved camera, so the checks after it in this frame read that value
                // instead of the cell offset.
                viewport = myCamera.WorldToViewportPoint(playerObject.transform.position);
                ChangeScreen(currentScreen);
            }
            if (viewport.y > 0)
            {
                int num = Mathf.FloorToInt(viewport.y);
                transform.position = new Vector3(transform.position.x, transform.position.y + num * y_length, transform.position.z);
                currentScreen = new Vector2(currentScreen.x, currentScreen.y + num);
                viewport = myCamera.WorldToViewportPoint(playerObject.transform.position);
                ChangeScreen(currentScreen);
            }

            if (viewport.x < 0)
            {
                int num = Mathf.FloorToInt(viewport.x);
                transform.position = new Vector3(transform.position.x + num * x_length, transform.position.y, transform.position.z);
                currentScreen = new Vector2(currentScreen.x + num, currentScreen.y);
                viewport = myCamera.WorldToViewportPoint(playerObject.transform.position);
                ChangeScreen(currentScreen);
            }
            if (viewport.x > 0)
            {
                int num = Mathf.FloorToInt(viewport.x);
                transform.position = new Vector3(transform.position.x + num * x_length, transform.position.y, transform.position.z);
                currentScreen = new Vector2(currentScreen.x + num, currentScreen.y);
                viewport = myCamera.WorldToViewportPoint(playerObject.transform.position);
                ChangeScreen(currentScreen);
            }
        }
        else
        {
            if (b_gameStart)
            {
                b_gameStart = false;
                ChangeScreen(currentScreen);
            }
        }
    }

    public void ChangeScreen(Vector2 newScreen)
    {
        // Only the row picks a level: a level matches when startHeight <= row <= endHeight and it
        // is not already current.
        int height = (int)newScreen.y;
        foreach(var L in levels)
        {
            // The loop does not stop at a match; if ranges overlap, each later matching level also
            // runs this body and the last one stays current.
            if (height >= L.startHeight && height <= L.endHeight && currentLevel != L)
            {
                currentLevel = L;

                // Only one LevelTitle runs at a time; while one is running, the newest level is
                // queued and replaces any earlier queued one.
                if (!b_activeTransition)
                    StartCoroutine(LevelTitle(L));
                else
                    queuedLevel = L;
                
                if (activeSong == null)
                {
                    // If L.music is null, setting its volume throws and the catch leaves
                    // activeSong null, so a later level can still start its song through this
                    // branch.
                    try
                    {
                        activeSong = L.music;
                        activeSong.volume = 1;
                        activeSong.Play();
                    }
                    catch
                    {
                        activeSong = null;
                    }

                }
                else
                {
                    if (activeSong != L.music)
                    {
                        // A stopped crossfade cuts the song it was fading out, unless it is the
                        // new target. The new fade starts from activeSong, which the stopped fade
                        // had already set to its target song.
                        if (musicCoroutine != null)
                        {
                            StopCoroutine(musicCoroutine);
                            if (fadingSong != null && fadingSong != L.music)
                            {
                                fadingSong.volume = 0;
                                fadingSong.Stop();
                            }
                        }
                        musicCoroutine = StartCoroutine(MusicChange(activeSong, L.music));
                    }
                }
                
            }
        }
    }

    public IEnumerator LevelTitle(SerializableLevel level)
    {
        // Shows a level's name after the player has stayed in that level for about 2 seconds of
        // scaled time; leaving earlier cuts the wait short and shows nothing.
        b_activeTransition = true;
        float timer = 2;
        while (timer > 0)
        {
            timer -= Time.deltaTime; 
            if (currentLevel != level)
                break;
            else
                yield return null;
        }
        if (currentLevel == level)
        {
            // Returning to the level whose title was last shown shows nothing.
            if (level != lastShownLevel)
            {
                lastShownLevel = level;
                int height = (int)currentScreen.y;
                // Rechecks the camera's current row, since the camera may have moved during the
                // wait.
                if (height >= level.startHeight && height <= level.endHeight)
                {
                    titleText.text = level.name;
                    titleText.transform.localScale = new Vector2(0, 0);
                    // Scale goes to 0.5 and then 1, each held for 0.5 s, stays at full size for 3
                    // s, drops to 0.5 for 0.5 s and then hides: about 4.5 s after the 2 s wait.
                    for (float i = 1; i < 3; i++)
                    {
                        titleText.transform.localScale = new Vector2(i / 2, i / 2);
                        yield return new WaitForSeconds(0.5f);
                    }
                    yield return new WaitForSeconds(3f);
                    titleText.transform.localScale = new Vector2(0.5f, 0.5f);
                    yield return new WaitForSeconds(0.5f);
                    titleText.transform.localScale = new Vector2(0, 0);
                }
            }
        }
        b_activeTransition = false;
        // Hands over to the level queued while this ran, unless it is the level just handled; the
        // queue is cleared either way.
        if (queuedLevel != null)
        {
            if (queuedLevel != level)
                StartCoroutine(LevelTitle(queuedLevel));
        }
        queuedLevel = null;
        yield return null;
    }

    public IEnumerator MusicChange(AudioSource currentSong, AudioSource newSong)
    {
        // activeSong and fadingSong are set before any fading, so a ChangeScreen that stops this
        // coroutine midway sees the target as activeSong and the old song in fadingSong.
        activeSong = newSong;
        fadingSong = currentSong;
        float timer = 0;
        //fade current to 0
        if (currentSong != null && currentSong.isPlaying)
        {
            // Fades out linearly at 0.5 volume per second: from volume 1 the timer starts at 2 and
            // the song is silent after 2 s, while a partly faded song takes less time. With no new
            // song, the old one is cut at once.
            timer = currentSong.volume*2;
            if (newSong == null)
            {
                timer = 0;
                currentSong.volume = 0;
            }
            while (timer > 0)
            {
                currentSong.volume = timer/2;
                timer -= Time.deltaTime;
                yield return null;
            }
            currentSong.volume = 0;
            currentSong.Stop();
        }
        // The fade-in starts only after the fade-out ends.
        if (newSong != null)
        {
            if (!newSong.isPlaying)
                newSong.Play();
            // Starting from the song's present volume continues a fade-in that was cut off: volume
            // 0.25 gives timer 0.5, so 1.5 s remain to reach full volume.
            timer = newSong.volume * 2; 
            while (timer < 2)
            {
                // Both fades use Time.deltaTime, so they move with Time.timeScale.
                timer += Time.deltaTime;
                newSong.volume = timer/2;
                yield return null;
            }
            newSong.volume = 1;
        }
        musicCoroutine = null;
        yield return null;
    }

}
