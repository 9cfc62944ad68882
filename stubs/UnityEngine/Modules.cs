// A stand-in for the Unity engine (not Unity): the UI text, scene loading, event system and
// navigation agent that the scripts use, each in the namespace that Unity gives it.
namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
		public Color color = Color.white;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// Keeps the index for the host; every object is destroyed at the end of the step.
		public static void LoadScene(int sceneBuildIndex) => Host.sceneRequested = sceneBuildIndex;
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem {
		public static EventSystem current { get; } = new EventSystem();

		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
	}
}

namespace UnityEngine.AI {
	// Keeps its speed and destination; there is no path finding and it moves nothing.
	public class NavMeshAgent : Behaviour {
		public float speed;
		public Vector3 destination;
	}
}
