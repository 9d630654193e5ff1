/*
 * Animates a thrown chip: it spins and gets a fixed explosion force about a table center, then,
 * once it lands, stops spinning and brakes to rest. A chip lands when it comes close to the
 * center, collides with something, or enters the collector trigger. The center point and collider
 * state depend on game type and scene.
 */
using UnityEngine;

public class ChipController : MonoBehaviour {

    /// <summary>
    /// Set by whichever landing condition fires first and never cleared, so the braking in Update
    /// runs every frame after that.
    /// </summary>
    bool onTable = false;
    public AudioClip SFX_ChipsCollide;
    public float Dis;
    // Use this for initialization
    void Start() {
        gameObject.GetComponent<UIBase>().startRotate(Random.Range(720, -720));
        if (GameSetting.gameType == GameType.ARCADE)
        {
            rigidbody.AddExplosionForce(Random.Range(-55000, -55000), new Vector3(640, 360, 0), 10000);
            collider.enabled = false;
        }
        else
        {
            collider.enabled = true;
            rigidbody.AddExplosionForce(Random.Range(-55000, -55000), new Vector3(360, 640, 0), 10000);
        }
    }

    // Update is called once per frame
    void Update() {
        if (transform.position.z < 1)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, 1);
        }
        else if (transform.position.z > 99)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, 99);
        }

        Dis = Vector3.Distance(transform.localPosition, new Vector3(640, 360, 0));
        if (Application.loadedLevelName == "GamebitStage")
        {
            Dis = Vector3.Distance(transform.localPosition, new Vector3(360, 640, 0));
        }
        // Within 110 units of the center the chip counts as landed; the flag keeps this block from
        // repeating.
        if (Dis < 110&&!onTable)
        {
            iTween.Stop(gameObject);
            gameObject.GetComponent<UIBase>().stopRotate();
            onTable = true;
        }

        if (onTable)
        {
            // Speed drops 20% per frame, e.g. 10 → 8 → 6.4; once it is at or below 0.2 it is
            // zeroed and the collider is turned off so the chip stops interacting.
            rigidbody.velocity *= 0.8f;
            if (rigidbody.velocity.magnitude <= 0.2f)
            {
                rigidbody.velocity = Vector3.zero;
                collider.enabled = false;
            }
        }
    }

    void OnCollisionEnter(Collision C)
    {
        iTween.Stop(gameObject);
        gameObject.GetComponent<UIBase>().stopRotate();
        onTable = true;
        if (C.gameObject.tag == "Chips")
        {
            SoundSystem.PlaySFX(SFX_ChipsCollide);
        }

    }

    void OnTriggerEnter(Collider C)
    {
        if (C.name == "ChipCollector")
        {
            iTween.Stop(gameObject);
            gameObject.GetComponent<UIBase>().stopRotate();
            onTable = true;
        }

    }
}
