/*
 * Gives cars a colour and a respawn point. It holds eight fixed respawn spots, four on the
 * negative x side and four on the positive, hands them out in turn, and reports which way a car
 * should face for the last spot given. Five seconds after start it disables its object if the
 * zombie or spin mode preference is on.
 */
using UnityEngine;

public class CarManager: MonoBehaviour {
  public Material[] Materials;

  private static GameObject player;
  private static Vector3[] respawnSpots;
  private static int respawnIndex;

  void Start() {
    player = GameObject.FindGameObjectWithTag("camerafocus");
    respawnSpots = new Vector3[8];
    respawnIndex = 7;
    respawnSpots[0] = new Vector3(-69.5f, 0.0f, -39.0f);
    respawnSpots[1] = new Vector3(-83.5f, 0.0f, -39.0f);
    respawnSpots[2] = new Vector3(-97.5f, 0.0f, -39.0f);
    respawnSpots[3] = new Vector3(-115.5f, 0.0f, -39.0f);
    respawnSpots[4] = new Vector3(112.5f, 0.0f, -36.0f);
    respawnSpots[5] = new Vector3(126.5f, 0.0f, -36.0f);
    respawnSpots[6] = new Vector3(140.5f, 0.0f, -36.0f);
    respawnSpots[7] = new Vector3(154.5f, 0.0f, -36.0f);
    Invoke("ZombieCheck", 5);
  }

  public Material GetRandomCarColour(bool moving) {
    if (moving) {
			// Integer Random.Range excludes its upper bound, so moving cars use the first five
			// materials and parked cars the first four; Materials needs at least five.
			return Materials[Random.Range(0, 5)];
		}
	return Materials[Random.Range(0, 4)];
	}

	public bool CheckCarRespawn(Vector3 crashSpot) {
		if (Vector3.Distance(player.transform.position, crashSpot) > 20) {
			return true;
		}
		return false;
	}

	public Vector3 GetRespawnPosition() {
		// Starting the index at 7 makes the first call wrap to spot 0.
		respawnIndex += 1;
		if (respawnIndex > 7) {
			respawnIndex = 0;
		}
		return respawnSpots[respawnIndex];
	}

	public Vector3 GetRespawnDirection() {
		// Spots 0 to 3 lie at negative x and head right; spots 4 to 7 head left.
		if (respawnIndex < 4) {
			return Vector3.right;
		}
		return Vector3.left;
	}

	void ZombieCheck() {  //5 second delay added for object respawns
		if(PlayerPrefs.GetInt("zombieActive") == 1) {
			gameObject.SetActive(false);
		}
		else if(PlayerPrefs.GetInt("spinActive") == 1) {
			gameObject.SetActive(false);
		}
	}

	void OnDestroy() {
		Materials = null;
		player = null;
		respawnSpots = null;
	}

}
