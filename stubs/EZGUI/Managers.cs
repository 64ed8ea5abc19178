// Stand-in for the EZ GUI package's managers: UIPanelManager shows one child panel at a time, and
// UIManager holds the UI cameras.
using System.Linq;
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION { Auto, Forwards, Backwards, NONE }

	private Transform _current;
	private bool _panelsHidden;

	/// <summary>
	/// Hides every panel but the current one in the first Update, once all scripts of the scene have
	/// started.
	/// </summary>
	private void Update()
	{
		if (_panelsHidden) return;
		_panelsHidden = true;
		if (_current == null) _current = transform._children.First();
		foreach (var panel in transform._children.Where(p => p != _current)) panel.gameObject.SetActiveRecursively(false);
	}

	public void BringIn(string panelName, MENU_DIRECTION direction)
	{
		var panel = transform.FindChild(panelName);
		if (_current != null && _current != panel) _current.gameObject.SetActiveRecursively(false);
		_current = panel;
		panel.gameObject.SetActiveRecursively(true);
	}
}

public class EZCameraSettings
{
	public Camera camera;
	public int mask;
	public float rayDepth;
}

public class UIManager : MonoBehaviour
{
	public static UIManager instance;
	public EZCameraSettings[] uiCameras;

	private void Awake() { instance = this; }

	public void RemoveCamera(int index)
	{
		uiCameras = uiCameras.Where((c, i) => i != index).ToArray();
	}

	public void AddCamera(Camera cam, int mask, float depth, int index)
	{
		var list = uiCameras.ToList();
		list.Insert(index, new EZCameraSettings { camera = cam, mask = mask, rayDepth = depth });
		uiCameras = list.ToArray();
	}
}
