/*
 * Shows modal popups by sliding a popup camera between a hidden and a shown local position.
 * Requests go through EnqueueShow, which shows an item at once when nothing is on screen and
 * otherwise queues it until the current popup has finished closing. Show fills in the labels and
 * actions, detaches the extra UI cameras and starts Opening. Update accelerates the camera through
 * Opening and Closing. A click calls Hide, which restores the cameras, and then runs that button's
 * action. Start must run first, because it finds the child objects and registers the instance in
 * GameManager.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PopupScript : MonoBehaviour {

	/// <summary>
	/// States cycle Hide, Opening, Show, Closing, back to Hide; clicks only act in Show.
	/// </summary>
	public enum PopupState { Hide, Opening, Show, Closing }
	public PopupState State { get; private set; }
	private readonly Vector3 _showPosition = new Vector3(0, 0, -10);
	private readonly Vector3 _hidePosition = new Vector3(0, -20, -10);

	private SpriteText _titleLabel;
	private SpriteText _contentLabel;
	private SpriteText _leftLabel;
	private SpriteText _centerLabel;
	private SpriteText _rightLabel;
	private UIButton _leftButton;
	private UIButton _centerButton;
	private UIButton _rightButton;

	private Action _rightAction;
	private Action _leftAction;
	private Action _centerAction;
	private Action _closedAction;

	private Transform _camera;

	private float _ySpeed;
	/// <summary>
	/// Acceleration in units per second squared; _ySpeed resets to 0 at each Show and Hide, so
	/// every move starts from rest.
	/// </summary>
	private float _yAcc = 400;

	private PackedSprite _blackBackGround;

	void Start() {
		_titleLabel = transform.parent.FindChild("TitleLabel").GetComponent<SpriteText>();
		_contentLabel = transform.parent.FindChild("ContentLabel").GetComponent<SpriteText>();

		_leftLabel = transform.parent.FindChild("LeftButton").FindChild("LeftLabel").GetComponent<SpriteText>();
		_centerLabel = transform.parent.FindChild("CenterButton").FindChild("CenterLabel").GetComponent<SpriteText>();
		_rightLabel = transform.parent.FindChild("RightButton").FindChild("RightLabel").GetComponent<SpriteText>();

		_leftButton = transform.parent.FindChild("LeftButton").GetComponent<UIButton>();
		_centerButton = transform.parent.FindChild("CenterButton").GetComponent<UIButton>();
		_rightButton = transform.parent.FindChild("RightButton").GetComponent<UIButton>();

		_camera = transform.parent.FindChild("PopupCamera");

		_blackBackGround = transform.parent.FindChild("BlackBackground").GetComponent<PackedSprite>();
		_blackBackGround.gameObject.active = false;

		State = PopupState.Hide;
		_camera.localPosition = _hidePosition;
		State = PopupState.Hide;

		GameManager.PopupScript = this;
		// Deactivating the parent also stops this component's Update until Show reactivates it, so
		// Update only runs while a popup is visible or moving.
		transform.parent.gameObject.SetActiveRecursively(false);
	}

    /// <summary>
    /// UI cameras removed in Show, kept in their original order for Hide to put back.
    /// </summary>
    private IList<EZCameraSettings> _tempCameras = new List<EZCameraSettings>();

	void Update() {

		var deltaTime = Time.deltaTime;
		// Time.deltaTime is zero when Time.timeScale is 0; falling back to fixedDeltaTime keeps
		// the popup animating while the game is paused.
		if(deltaTime == 0) {
			deltaTime = Time.fixedDeltaTime;
		}

		switch(State) {
		case PopupState.Hide:
			//Ignore
			break;
		case PopupState.Opening:
			var directionOpen = (_showPosition - _camera.localPosition).normalized;
			// With deltaTime 0.02 the speed grows by 8 each frame, so steps are 0.16, 0.32 and so
			// on; the 20-unit trip covers 19.2 after 15 frames and snaps on the 16th.
			_ySpeed += _yAcc * deltaTime;
			var yToMoveOpen = _ySpeed * deltaTime;
			// Snapping once a step would reach the target prevents overshoot; the dark background
			// appears only when the popup is fully open.
			if(Vector3.Distance(_showPosition, _camera.localPosition) > yToMoveOpen) {
				_camera.localPosition += directionOpen * yToMoveOpen;
			} else {
				_camera.localPosition = _showPosition;
				State = PopupState.Show;
				_blackBackGround.gameObject.active = true;
			}

			break;
		case PopupState.Show:
			//Ignore
			break;
		case PopupState.Closing:
			var directionClose = (_hidePosition - _camera.localPosition).normalized;
			_ySpeed += _yAcc * deltaTime;
			var yToMoveClose = _ySpeed * deltaTime;
			if(Vector3.Distance(_hidePosition, _camera.localPosition) > yToMoveClose) {
				_camera.localPosition += directionClose * yToMoveClose;
			} else {
				_camera.localPosition = _hidePosition;
				State = PopupState.Hide;
				transform.parent.gameObject.SetActiveRecursively(false);
				//Action
				if(_closedAction != null) _closedAction();
				if(_queue.Count > 0) {
					var popupItem = _queue.Dequeue();
					Show (popupItem);
				}
			}

			break;
		}
	}

	private Queue<PopupItem> _queue = new Queue<PopupItem>();

	public void EnqueueShow(PopupItem popupItem) {
		// An item is shown at once only when the popup is fully hidden; during Opening, Show or
		// Closing it waits in the queue.
		if(State == PopupState.Hide) {
			Show(popupItem);
		} else {
			_queue.Enqueue(popupItem);
		}
	}

	private void Show(PopupItem popupItem) {

        //iPhone pauses scrollview when changing scene
		_tempCameras.Clear();
		// Removing index 1 over and over peels off every camera after the first and keeps them in
		// order; with a single camera nothing is stored.
		while(GameManager.UIManager.uiCameras.Length != 1) {
			var c = GameManager.UIManager.uiCameras[1];
			_tempCameras.Add(c);
			GameManager.UIManager.RemoveCamera(1);
		}

		// Reactivates every child, including buttons switched off by an earlier popup, before the
		// ones this item lacks are switched off again.
		transform.parent.gameObject.SetActiveRecursively(true);
		_blackBackGround.gameObject.active = false;
		_titleLabel.Text = popupItem.Title;
		_contentLabel.Text = popupItem.Content;
		// A null label switches its button off, which is how a popup ends up with one, two or
		// three buttons.
		if(popupItem.LeftLabel != null) {
			_leftLabel.Text = popupItem.LeftLabel;
			_leftAction = popupItem.LeftAction;
		} else {
			_leftButton.gameObject.SetActiveRecursively(false);
		}
		if(popupItem.CenterLabel != null) {
			_centerLabel.Text = popupItem.CenterLabel;
			_centerAction = popupItem.CenterAction;
		} else {
			_centerButton.gameObject.SetActiveRecursively(false);
		}
		if(popupItem.CenterLabel != null) {
			_centerLabel.Text = popupItem.CenterLabel;
			_centerAction = popupItem.CenterAction;
		} else {
			_centerButton.gameObject.SetActiveRecursively(false);
		}
		if(popupItem.RightLabel != null) {
			_rightLabel.Text = popupItem.RightLabel;
			_rightAction = popupItem.RightAction;
		} else {
			_rightButton.gameObject.SetActiveRecursively(false);
		}

		// Replaced on every Show, even with null, so an earlier popup's closed action never
		// carries over.
		_closedAction = popupItem.ClosedAction;

		_ySpeed = 0;
		State = PopupState.Opening;
	}

	public void Hide() {

        State = PopupState.Closing;
		_ySpeed = 0;

        //iPhone pauses scrollview when changing scene	
		for(var i=0; i<_tempCameras.Count; i++) {
			// Inserting at i+1 puts each saved camera back in its old place after the first
			// camera.
			GameManager.UIManager.AddCamera(_tempCameras[i].camera, _tempCameras[i].mask, _tempCameras[i].rayDepth, i+1);
		}

		// The dark background goes away as soon as closing starts, not when the popup is fully
		// hidden.
		_blackBackGround.gameObject.active = false;
	}

	public void RightClick() {
		// The click sound plays in every state, but the action runs only in Show.
		GameManager.FX_Button.PlayFX();
		if(State == PopupState.Show) {
			// Hide runs before the action, so a popup the action requests is queued and shown
			// after this one closes.
			Hide();
			if(_rightAction != null) _rightAction();
		}
	}

	public void LeftClick() {
		GameManager.FX_Button.PlayFX();
		if(State == PopupState.Show) {
			Hide();
			if(_leftAction != null) _leftAction();
		}
	}

	public void CenterClick() {
		GameManager.FX_Button.PlayFX();
		if(State == PopupState.Show) {
			Hide();
			if(_centerAction != null) _centerAction();
		}
	}
}
