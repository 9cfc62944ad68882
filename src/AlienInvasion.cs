/*
 * Runs an alien attack only when the spinActive preference is nonzero; otherwise it hides the
 * alien beacons and destroys itself. When active, it puts each alien on its own random beacon and
 * turns every alien toward the current target each frame. Every two seconds Aim picks which aliens
 * are close enough to shoot, and 0.4 seconds later Fire launches bullets from a shared pool.
 * NewTarget lets a ball take the aliens' aim for five seconds.
 */
using UnityEngine;

public class AlienInvasion: MonoBehaviour {

	Transform mothership;
	GameObject[] aliens;
	bool[] fireAtWill;
	Transform[] gun;
	Vector3 tempTarget = Vector3.zero;
	Transform spinster;
	Transform target;
	GameObject[] BulletList;
	int bulletNum;
	
	bool spinsterDown;

	Vector3 aimPos;

	Transform alienTransform;

	GameObject[] beacons;
	bool[] checkList;

	void Start() {
		if(PlayerPrefs.GetInt("spinActive") == 0) {
			beacons = GameObject.FindGameObjectsWithTag("alienbeacon");
			for(int q=0; q<beacons.Length; q++) {
				beacons[q].GetComponent<Renderer>().enabled = false;
			}
			beacons = null;
			Destroy(gameObject);
			enabled = false;
		}
		else {
			mothership = GetComponent<Transform>();
			spinster = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
			target = spinster;
			aliens = GameObject.FindGameObjectsWithTag("alien");
			fireAtWill = new bool[aliens.Length];

			beacons = GameObject.FindGameObjectsWithTag("alienbeacon");
			checkList = new bool[beacons.Length];
			for(int q=0; q<checkList.Length; q++) { 
				beacons[q].GetComponent<Renderer>().enabled = false;
				checkList[q] = false;
			}

			gun = new Transform[aliens.Length];
			int x = 0;
			for (int i = 0; i < fireAtWill.Length; i++) {
				// Draws beacon indices until it finds an unused one, so this needs at least as
				// many beacons as aliens.
				do {
					x = Random.Range(0, checkList.Length);
				} while (checkList[x]);
				checkList[x] = true;
				aliens[i].transform.position = beacons[x].transform.position;
				aliens[i].gameObject.tag = "solidwall";
				fireAtWill[i] = false;
				gun[i] = aliens[i].transform.Find("Stomach/Chest/Neck/R_UpperArm/R_LowerArm/R_Hand/RayGun/RayGunRed/BlastSource");
			}
			checkList = null;
			beacons = null;

			BulletList = GameObject.FindGameObjectsWithTag("alienbullet");
			// Aim first runs after two seconds and then every two seconds, and each run schedules
			// one Fire.
			InvokeRepeating("Aim", 2.0f, 2.0f);
		}
	}

	void Update () {
		// Drifts 0.1 units per second along z. Past z = 100 it jumps to z = -150 at height 5, with
		// a random x from -50 to 56.
		mothership.position += Vector3.forward * 0.1f * Time.deltaTime;
		if (mothership.position.z > 100) {
			tempTarget.y = 5.0f;
			tempTarget.z = -150;
			tempTarget.x = Random.Range(-50f, 56f);
			mothership.position = tempTarget;
		}

		// Any target below y = -0.5, ball or player, counts as fallen, and aim moves to the
		// ragdoll joint.
		if (target == null) {
			target = spinster;
			spinsterDown = false;
		}
		else if (target.position.y < -0.5f) {
			target = GameObject.FindGameObjectWithTag("ragdolljoint").GetComponent<Transform>();
			spinsterDown = true;
    }

		tempTarget.x = target.position.x;
		tempTarget.y = 0.0f;
		tempTarget.z = target.position.z;
		
		for (int i=0; i < aliens.Length; i++) {
			aliens[i].transform.LookAt(tempTarget);
		}
	}

	/// <summary>
	/// Does nothing while the player is down. Distance is always measured to the player: an alien
	/// starts firing within 10 units and stops beyond 15, and between those it keeps its state.
	/// aimPos records the target's position now so that Fire can estimate its motion.
	/// </summary>
	void Aim() {
		if (!spinsterDown) {
  		aimPos = target.position;
  		for (int i=0; i < aliens.Length; i++) {
  			if (fireAtWill[i]) { 
  				if (Vector3.Distance(aliens[i].transform.position, spinster.position) > 15) {
  					fireAtWill[i] = false;
  				}
  				else {
  					aliens[i].GetComponent<AudioSource>().Play();
  				}
  			}
  			else {
  				if (Vector3.Distance(aliens[i].transform.position, spinster.position) < 10) {
  					fireAtWill[i] = true;
  					aliens[i].GetComponent<AudioSource>().Play();
  				}
  			}
  		}
  		Invoke("Fire", 0.4f);
    }
	}


	void Fire() {
		for (int i=0; i < aliens.Length; i++) {
			if (fireAtWill[i]) {
				alienTransform = aliens[i].transform;
				// If the target is 8 units away and has moved (1,0,0) since Aim, the alien aims
				// 0.25*8*(1,0,0) = (2,0,0) ahead of it.
				alienTransform.LookAt((0.25f * (Vector3.Distance(target.position, alienTransform.position) * (target.position - aimPos))) + target.position);  //aim ahead based on how far away the target is and how fast it's moving
				// Bullets are reused in turn from the pool found at start, and bulletNum wraps to
				// 0 at the end of the pool. Clearing the velocities first makes the impulse of 12
				// set a fresh speed.
				BulletList[bulletNum].transform.position = gun[i].position;
				BulletList[bulletNum].GetComponent<Rigidbody>().velocity = Vector3.zero;
				BulletList[bulletNum].GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				BulletList[bulletNum].transform.rotation = alienTransform.rotation;
				BulletList[bulletNum].GetComponent<Rigidbody>().AddForce(alienTransform.forward * 12.0f, ForceMode.Impulse);
				bulletNum += 1;
				if (bulletNum == BulletList.Length) {
					bulletNum = 0;
				}
				alienTransform.LookAt(tempTarget);
			}
		}
	}

	/// <summary>
	/// Each call restarts the five-second timer. After that, ResetTarget picks the player again, or
	/// the ragdoll joint if the player is below -0.5.
	/// </summary>
	public void NewTarget(GameObject g) {
		target = g.transform;
		aimPos = target.position;
		if (IsInvoking("ResetTarget")) {
			CancelInvoke("ResetTarget");
		}
		Invoke("ResetTarget", 5.0f);
	}

	void ResetTarget() {
		if (spinster.position.y < -0.5f) {
			target = GameObject.FindGameObjectWithTag("ragdolljoint").GetComponent<Transform>();
			spinsterDown = true;
		}
		else {
			spinsterDown = false;
			target = spinster;
		}
		aimPos = target.position;
	}

	void OnDestroy() {
		aliens = null;
		spinster = null;
		mothership = null;
		gun = null;
		target = null;
		BulletList = null;
		beacons = null;
		checkList = null;
	}

}
