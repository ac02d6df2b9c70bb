public abstract class Game : CheckedMonoBehaviour {

	protected virtual void Start() {
	}

	protected virtual void Update() {
	}

}
