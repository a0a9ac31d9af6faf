/*
 * Drops this object from the camera's orthographic-size height to finishY while following the
 * player's x. On arrival it spawns dust and shakes the camera once. Touching the player hides the
 * player's sprite.
 */
using UnityEngine;

public class Death : MonoBehaviour
{
    public float speed;
    public float finishY;
    public GameObject deathDust;
    public float shakeDur;
    private bool dustCreated;
    private CamShake shake;
    private Transform player;
    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlayerController>().transform;
        shake = Camera.main.GetComponent<CamShake>();
        transform.position = new Vector2(player.position.x, Camera.main.orthographicSize);
    }

    // Update is called once per frame
    void Update()
    {
        // MoveTowards lands exactly on its target once it is within one step, so this exact
        // equality check and the one below do succeed. After arrival, x stops following the
        // player.
        if (transform.position.y != finishY)
        {
            transform.position = Vector2.MoveTowards(transform.position, new Vector2(player.position.x, finishY), speed * Time.deltaTime);
        }
        if(transform.position.y == finishY && !dustCreated)
        {
            Instantiate(deathDust, transform);
            shake.shakecamera(shakeDur);
            dustCreated = true;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Player")
        {
            other.GetComponent<SpriteRenderer>().enabled = false;
        }
    }
}
