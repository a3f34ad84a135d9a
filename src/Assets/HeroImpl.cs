/*
 * Extends the base animation component with hero-specific actions: each one plays a named
 * animation and stores what play returns in trm.AniLength, and some also add blood, sound or
 * camera movement. The two super attacks also start coroutines that spawn particle effects at the
 * weapon's super point through showSuperKick, check every frame until the effects stop, and then
 * destroy them. The second super attack also places three effects around the hero that stay
 * stopped until the splash is near its end, then play together, and are destroyed once all three
 * have finished.
 */
using UnityEngine;
using System.Collections;

public class HeroImpl : AnimationsImpl {
	/// <summary>
	/// Splash prefabs come in pairs passed to showSuperKick: superSplesh and superSplesh1 serve the
	/// first super attack, superSplesh2 and superSplesh3 the second, and the second prefab of each
	/// pair is used when Weapon.isSword reports true.
	/// </summary>
	public GameObject superSplesh;
	public GameObject superSplesh1;
	public GameObject superSplesh2;
	public GameObject superSplesh3;
	public GameObject superAttack2;
	//при суперударе фея машет руками
	public GameObject wave;
	//при суперударе фея поливает искрами
	public GameObject superSprey;

    protected void reaction_shield() {
        trm.AniLength = play(Transformation.Actions.reaction_shield.ToString());
        blood();
    }
    protected void idle_shield() {
        trm.AniLength = playIdle(Transformation.Actions.idle_shield.ToString());
    }
    protected void block() {
        trm.AniLength = play(Transformation.Actions.block.ToString());
    }
    protected void dodge_shield() {
        trm.AniLength = play(Transformation.Actions.dodge_shield.ToString());
    }
    protected void drink() {
        trm.AniLength = play(Transformation.Actions.drink.ToString());
    }
    protected void cast_spell() {
        trm.AniLength = play(Transformation.Actions.cast_spell.ToString());
    }

	protected override void reaction () {
		base.reaction ();
		CameraAnimation.jolting();
	}

    protected void attack_super_1() {
        // StartCoroutine runs the coroutine up to its first yield straight away, so the splash is
        // already spawned and playing before the animation starts.
        base.StartCoroutine(showSuperKick1());
        trm.AniLength = play(Transformation.Actions.attack_super_1.ToString());
		playSound("super_hit", 0.3f);
    }
    protected void attack_super_2() {
        base.StartCoroutine(showSuperKick2());
        trm.AniLength = play(Transformation.Actions.attack_super_2.ToString());
		playSound("super_hit", 0.3f);
    }

	protected IEnumerator showSuperKick1() {
		GameObject splash = showSuperKick(superSplesh, superSplesh1);
		if(splash != null) {
            ParticleSystem ps = splash.particleSystem;
			while(ps.isPlaying) {
				yield return null;
			}
            GameObject.Destroy(splash);
        }
	}

	protected IEnumerator showSuperKick2() {

		Transform tr = trm.transform;
        Vector3 pos = tr.position;		
		// The x is mirrored through the world origin and y is fixed; position is set in world
		// space after parenting, so these are world coordinates, not offsets from the hero.
		pos.x = -pos.x;	
		pos.y = -0.5f;
		GameObject sa2 = GameObject.Instantiate(superAttack2) as GameObject;
		sa2.transform.parent = tr;
        sa2.transform.position = pos;
		Animation ani = sa2.transform.GetChild(0).animation;
		ani.Stop();
		ani.playAutomatically = false;
		pos.y = 0;
		GameObject w = GameObject.Instantiate(wave) as GameObject;
		w.transform.parent = tr;
        w.transform.position = pos;
		Animation waveAni = w.transform.GetChild(0).animation;
		waveAni.Stop();
		waveAni.wrapMode = WrapMode.Once;
		waveAni.playAutomatically = false;
		pos.y = 1;
		GameObject sprey = GameObject.Instantiate(superSprey) as GameObject;
		sprey.transform.parent = tr;
        sprey.transform.position = pos;
		sprey.particleSystem.Stop();
		sprey.particleSystem.playOnAwake = false;
		GameObject splash = showSuperKick(superSplesh2, superSplesh3);
        if (splash != null) {
            ParticleSystem ps = splash.particleSystem;
			// Triggers the three extra effects 0.2 seconds before the splash's duration ends, so
			// with a 1.0 second duration they start at 0.8 s; setting time to -1 lets the trigger
			// fire only once.
			float dur = ps.duration - 0.2f;
            float time = Time.time + dur;
            while (ps.isPlaying) {
                if (time > 0 && Time.time > time) {
                    time = -1;
                    ani.Play();
					sprey.particleSystem.Play();
					waveAni.Play();
                }
                yield return null;
            }
            GameObject.Destroy(splash);
        }
        // Played here too, so the superAttack2 animation still runs when the splash was missing or
        // stopped before the trigger time.
        ani.Play();
        //ожидаем окончания второго удара, по идее он самый долгий
        while (ani.isPlaying || waveAni.isPlaying || sprey.particleSystem.isPlaying) {
            yield return null;
        }
        GameObject.Destroy(sa2);
        GameObject.Destroy(w);
		GameObject.Destroy(sprey);
    }

    /// <summary>
    /// Returns null when there is no arm or no super point, and callers then have no splash to wait
    /// for.
    /// </summary>
    protected GameObject showSuperKick(GameObject prefabSpark, GameObject prefabSparkForSword) {
		Armament a = trm.transform.GetComponent<Armament>();
        GameObject arm = a.getArm();
		GameObject obj = null;
        if (arm != null) {
            bool sword = Weapon.isSword(arm);
            GameObject prefabSuper = sword ? prefabSparkForSword : prefabSpark;
			Transform wtr = Weapon.findSuperPoint(arm.transform);
            if (wtr != null) {
				//spawn
				obj = GameObject.Instantiate(prefabSuper) as GameObject;				
				Transform t = obj.transform;
				t.parent = wtr;
				t.localPosition = Vector3.zero;
				t.rotation = wtr.rotation;
				if(trm.isOnTheLeft){
					CameraAnimation.superRight();
				}
				else{
					CameraAnimation.superLeft();
				}
				ParticleSystem ps = t.particleSystem;
				ps.Play();
            }
        }
		return obj;
    }
}
