/*
 * Enemy body that spins in place, is launched toward the world origin by its spawner, and on
 * touching the Player lowers the shared GameController life and then removes itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnemyController : MonoBehaviour {

    public int enemyHealth;
    public float forceModifier;
    private GameObject gameControllerObject;
    private GameController gCont;
    private Rigidbody2D enemyBody;
    
    void Awake () 
    {
        enemyBody = GetComponent<Rigidbody2D>();
    }

    void Start ()
    {
        gameControllerObject = GameObject.FindGameObjectWithTag("GameController");
        gCont = gameControllerObject.GetComponent<GameController>();
    }

    	// Update is called once per frame
    void Update () 
    { 
        transform.Rotate(0,0,Time.deltaTime * 100);
    }

    public void Shoot()
    {
        Vector2 targetVector = CalculateTargetVector();
        enemyBody.AddForce(targetVector * forceModifier , ForceMode2D.Impulse);
    }

    /// <summary>
    /// The vector is not normalized, so the impulse grows with distance: from (3,4) it is (-3,-4),
    /// length 5, and times 0.02 it gives 0.1.
    /// </summary>
    private Vector2 CalculateTargetVector()
    {
        return Vector3.zero - transform.position;
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player") //if collider tag equals player reduce
        {
            // life must drop before GetHit, because GetHit's ChangeText reads it to pick the life
            // bar sprite and to detect a loss.
            gCont.life--;//reduce gamecontroller life by 1
            gCont.GetHit();
            Destroy(this.gameObject);
        }
    }
}
