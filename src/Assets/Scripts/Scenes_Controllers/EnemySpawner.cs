/*
 * Spawns enemies on a timer driven from Update. Each spawn rotates the spawner by a random angle
 * and instantiates the Enemy resource under Enemys. One of four shape indexes then sets the
 * enemy's sprite, tag and colors, and the enemy is launched with force fm. SpawnFaster shortens
 * spawnTime, and while fm is below 0.04 a spawn slot after 22 s of gameTime raises fm instead.
 */
using System;
using UnityEngine;

public class EnemySpawner : MonoBehaviour {

    public string[] shapeNames;
    public float randomAngle;
    public Transform spawnTransform;
    public EnemyController enemyScript;
    public GameController gameScr;
    public Sprite[] geometrySprites;
    public Sprite currentSprite;
    public int randIndex;
    public GameObject Enemys;
    public Color[] enemyColors;
    public float spawnTime;
    public float second;
    public float gameTime;
    public float fm;

    void Start () 
    {
        InvokeRepeating("SpawnFaster",20f  , 40);
        fm = .02f;
    }

    void SpawnFaster()
    {
        if(spawnTime > 1)
        {
            // Example: 2 becomes 1.4, then 0.98, which the next check raises to 0.7; from then on
            // the value stays at 0.7.
            spawnTime *= 0.7f;
        }
        if(spawnTime<1)
        {
            spawnTime = .7f;
        }
    }
        
    public void StopShoot ()
    {
        CancelInvoke("SpawnEnemy");
        Destroy(Enemys);
    }

    void SpawnEnemy()
    {
        // fm starts at 0.02 and rises by 0.01 per step while below 0.04; the slot that raises it
        // spawns no enemy and restarts the gameTime count.
        if(gameTime > 22f && fm< .04f)
        {
            fm+= .01f;
            gameTime = 0;
        } else {
            GetRandomAngle();
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, randomAngle));

            GameObject thisEnemy = Instantiate(Resources.Load("Enemy"), spawnTransform.position, spawnTransform.rotation,Enemys.transform) as GameObject;
            // GetRandomSprite sets randIndex, so it must run before the tag and color lookups
            // below; shapeNames and enemyColors need four entries.
            thisEnemy.GetComponent<SpriteRenderer>().sprite = GetRandomSprite();
            thisEnemy.tag = shapeNames[randIndex];
            thisEnemy.GetComponentInChildren<Light>().color = enemyColors[randIndex];
            thisEnemy.GetComponent<SpriteRenderer>().color = enemyColors[randIndex];
            Debug.Log(thisEnemy.tag);
            enemyScript = thisEnemy.GetComponent<EnemyController>();
            enemyScript.forceModifier = fm;
            enemyScript.Shoot();
        }
    }

    Sprite GetRandomSprite()
    {
        randIndex = UnityEngine.Random.Range(0, 4);
        currentSprite = geometrySprites[randIndex];
        return currentSprite;
    }

    void Update () 
    {    
        gameTime += Time.deltaTime;
        second += Time.deltaTime;
        if (second > spawnTime)
        {
            SpawnEnemy();
            second = 0;
        }
    }
        
    void GetRandomAngle ()
    {
        randomAngle = UnityEngine.Random.Range(-145, 145);
    }
}
