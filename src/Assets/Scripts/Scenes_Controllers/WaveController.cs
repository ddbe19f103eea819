/*
 * A wave spawned by GameController starts at the player's scale and grows by waveSpeed per second
 * on both axes. Its collider is live for the first 1.75 s. Any trigger whose tag matches the
 * wave's tag is then destroyed, with score, a sound, and an explosion tinted by that object's
 * sprite color. After that the collider shuts, the sprite fades out, and the object is destroyed
 * at lifeTime.
 */
using UnityEngine;
using DG.Tweening;

public class WaveController : MonoBehaviour
{

    public float rotSpeed;
    public float waveSpeed;
    public GameObject player;
    public SpriteRenderer spr;
    public float lifeTime;
    private GameObject gameControllerObject;
    private GameController gCont;
    public bool didHit;

    void Start()
    {
        gameControllerObject = GameObject.FindGameObjectWithTag("GameController");
        gCont = gameControllerObject.GetComponent<GameController>();
        player = GameObject.FindGameObjectWithTag("Player");
        spr = GetComponent<SpriteRenderer>();
        Transform playerTransform = player.GetComponent<Transform>();
        transform.localScale = new Vector3(playerTransform.localScale.x, playerTransform.localScale.y, 1);
        Sequence openSeq = DOTween.Sequence();
        openSeq.AppendInterval(1.75f);
        openSeq.AppendCallback(CloseCollider);
        // The fade keeps the color and drives alpha to 0; with lifeTime 3 it lasts 1.24 s and ends
        // just before DestroyThis at 3 s.
        openSeq.Append(spr.DOColor(new Color(spr.color.r, spr.color.g, spr.color.b, 0f), lifeTime - 1.76f));
        didHit = false;
        Invoke("DestroyThis", lifeTime);
    }

    void CloseCollider()
    {
        GetComponent<PolygonCollider2D>().enabled = false;
    }

    void DestroyThis()
    {
         Destroy(gameObject);
    }

    void Update()
    {
        //Expand wave over time
        transform.localScale = new Vector3(transform.localScale.x + Time.deltaTime * waveSpeed, transform.localScale.y + Time.deltaTime * waveSpeed, 1);
    }

    void DestroyPart(GameObject go)
    {
        Destroy(go, 2.0f);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log(collision.gameObject.tag);
        // Only an object carrying the same tag as this wave counts; enemies get their tags from
        // EnemySpawner's shapeNames.
        if (collision.gameObject.tag == gameObject.tag)
        {
            didHit = true;
            spr.DOColor(new Color(spr.color.r, spr.color.g, spr.color.b, 0f), .5f);
            // Disabling the collider at once stops this wave from scoring on later contacts.
            GetComponent<PolygonCollider2D>().enabled = false;
            gCont.score += 10;
            gCont.ChangeText();
            gCont.BlastSound();

            GameObject particles = Instantiate(Resources.Load("DeathExplosion"), collision.transform.position, collision.transform.rotation) as GameObject;
            particles.transform.localScale = new Vector3(.3f, .3f, .3f);
            particles.GetComponentInChildren<Light>().color = collision.gameObject.GetComponent<SpriteRenderer>().color;
            DestroyPart(particles);
            ParticleSystem partsys = particles.GetComponent<ParticleSystem>();
            // main is a module wrapper; setting startColor on it writes through to the particle
            // system.
            var main = partsys.main;

            main.startColor = collision.gameObject.GetComponent<SpriteRenderer>().color;

            Destroy(collision.gameObject);
        }
    }
}
