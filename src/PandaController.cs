/*
 * Moves the player body by taps. UpdateInput, called from outside each frame with the play state,
 * turns short taps into HandleTouch calls. HandleTouch pushes the body away from the tap, spawns a
 * ripple and plays a random tap sound. The body stays kinematic from Start until the StartLevel
 * event makes it dynamic, saves the start position for GetDistanceTravelled and applies the tube
 * material chosen in CharacterManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PandaController : MonoBehaviour
{
    public float volume = 1f;
    public float _touchForce = 300f;
    public Renderer _tubeRenderer;        // Get access to the renderer

    private Rigidbody2D _rigidbody;
    private Vector3 _startPosition;

    private Vector3 _orientation = new Vector3(0f, 0f, 1f);

    public AudioClip[] _tapSounds;        // Array of sounds for the panda to use as taps
    private AudioSource source;

    private MaterialPropertyBlock _tubeMaterialPropertyBlock = new MaterialPropertyBlock();

    /// <summary>
    /// Screen position where each pending tap began. Removing an entry when its finger drags too
    /// far cancels that tap.
    /// </summary>
    private Dictionary<int, Vector2> _touchOrigin = new Dictionary<int, Vector2>();

    void Start()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _rigidbody.isKinematic = true;

        source = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        EventManager.AddListener("StartLevel", OnStartLevel);
    }

    void OnDisable()
    {
        EventManager.RemoveListener("StartLevel", OnStartLevel);
    }

    private void HandleTouch(Vector3 touchPos, bool isPlaying)
    {
        Vector3 touch = touchPos;
        // Casts the screen ray onto the plane through the body facing the camera, so dragPos is
        // the tap in world space at the body's depth.
        Ray ray = Camera.main.ScreenPointToRay(touch);
        touch.z = -Camera.main.transform.position.z;
        Plane dragPlane = new Plane(Vector3.forward, transform.position);
        float rayDistance = 0f;
        dragPlane.Raycast(ray, out rayDistance);
        Vector3 dragPos = ray.GetPoint(rayDistance);

        Vector3 offs = (transform.position - dragPos);
        float dist = offs.magnitude;
        Vector3 dir = offs.normalized;

        // Taps within one unit of the body add no force. Further out, strength is 1.2/dist capped
        // at 1, so dist 2.4 gives half of _touchForce. The push points from the tap toward the
        // body.
        if (dist > 1f && isPlaying)
        {
            float strength = Mathf.Min(1.0f, 1.2f / dist);
            _rigidbody.AddForce((dir * _touchForce * strength));
        }

        // ripple FX
        var r = Resources.Load<GameObject>("Ripple");
        // The ripple and sound follow every accepted tap, even when not playing or too close to
        // push.
        var ripple = Instantiate(r);
        ripple.transform.position = dragPos;
        
        // Play a sound
        int index = Random.Range(0, _tapSounds.Length);
        source.pitch = 1f;
        source.volume = 0.1f;
        source.PlayOneShot(_tapSounds[index]);


    }

    /// <summary>
    /// A tap counts only if the finger never moved more than 10 pixels from its start and ends
    /// within 10 pixels of it. A touch dragged 12 pixels is dropped and does nothing on release.
    /// </summary>
    public void UpdateInput(bool isPlaying)
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            switch (Input.GetTouch(i).phase)
            {
                case TouchPhase.Began:
                    // Keyed by finger id, so the key stays with its finger when other touches end.
                    _touchOrigin[Input.GetTouch(i).fingerId] = Input.GetTouch(i).position;
                    break;
                case TouchPhase.Moved:
                    if (_touchOrigin.ContainsKey(Input.GetTouch(i).fingerId))
                    {
                        if ((_touchOrigin[Input.GetTouch(i).fingerId] - Input.GetTouch(i).position).magnitude > 10f)
                        {
                            _touchOrigin.Remove(Input.GetTouch(i).fingerId);
                        }
                    }
                    break;
                case TouchPhase.Ended:
                    if (_touchOrigin.ContainsKey(Input.GetTouch(i).fingerId))
                    {
                        if ((_touchOrigin[Input.GetTouch(i).fingerId] - Input.GetTouch(i).position).magnitude < 10f)
                        {
                            HandleTouch(Input.GetTouch(i).position, isPlaying);
                        }
                    }
                    break;
            }
        }
    }

    public float GetDistanceTravelled()
    {
        // Only the vertical offset from the level-start position counts, so sideways motion adds
        // nothing and dropping below the start gives a negative value.
        return (transform.position - _startPosition).y;
    }

    /// <summary>
    /// Moves from startPos to targetPos over about half a second with t squared easing, so it
    /// speeds up. Vector3.Lerp clamps t once it passes 1.
    /// </summary>
    private IEnumerator Explode(Vector3 startPos, Vector3 targetPos)
    {
        float t = 0f;

        while (t < 1f)
        {
            t += Time.deltaTime / 0.5f;
            var pos = Vector3.Lerp(startPos, targetPos, t * t);
            transform.position = pos;
            yield return null;
        }
    }

    void OnStartLevel()
    {

        _rigidbody.rotation = 0f;
        // Dynamic physics from here lets HandleTouch forces move the body.
        _rigidbody.isKinematic = false;
        _startPosition = transform.position;

        CharacterManager characters = FindObjectOfType<CharacterManager>();
        _tubeRenderer.material = characters._tubeData[characters.CurrentTubeIndex].Material;
    }
}
