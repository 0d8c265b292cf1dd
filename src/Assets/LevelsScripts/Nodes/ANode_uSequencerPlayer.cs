/*
 * Plays a chain of sequencer cutscenes one after another and tracks whether the cutscene is still
 * running. Activate starts the first sequence, hides the player model and HUD, and hooks every
 * camera under the sequences into post-processing. Each sequence's PlaybackFinished callback
 * raises a flag. On a later frame Process reads that flag and starts the next sequence, or after
 * the last one restores the HUD, cameras and player and clears CutsceneIsActive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WellFired;

namespace WellFired
{
	public class ANode_uSequencerPlayer : ANode_Base
	{
		public List <USSequencer> sequences = new List <USSequencer>();
		private int _currentSequence = 0;	
		
		private bool _cutsceneIsActive = false;
		public bool CutsceneIsActive { get { return _cutsceneIsActive; } }
		
	    private bool _currentSequenceFinished = false;		
		
		public static string GetName ()
		{
			return "uSequencer Player";
		}
		
		public override void Init ()
		{
			base.Init();
		}
    
		protected override void SetExternalValue(string name, string value)
		{
			base.SetExternalValue(name, value);
		}
		
	    /// <summary>
	    /// Only sets a flag, so the switch to the next sequence happens in Process during the
	    /// regular update rather than inside the sequencer's callback.
	    /// </summary>
	    private void PlaybackFinished (USSequencer sequencer)
	    {
			 _currentSequenceFinished = true;
	    }		
		
		/// <summary>
		/// Walks the object and all its children recursively; each camera found gets a post-render
		/// hook and is attached, but only when a post-process exists.
		/// </summary>
		private void AddAllCamerasFromSequencerToPostProcess (GameObject go) {
			Camera cam = go.camera;
			if (cam && CameraRoot.PostProcess) {
				cam.gameObject.AddComponent<CameraPostRenderHook>();
				CameraRoot.PostProcess.AttachCameraToPostProcess(cam);
			}
				
			for (int i = 0; i < go.transform.childCount; i++) {
				AddAllCamerasFromSequencerToPostProcess(go.transform.GetChild(i).gameObject);
			}
		}
		
		private void RemoveAllCamerasFromSequencerToPostProcess (GameObject go) {
			Camera cam = go.camera;
			if (cam && CameraRoot.PostProcess) {
				CameraRoot.PostProcess.ReleaseCameraFromPostProcess(cam);
			}
				
			for (int i = 0; i < go.transform.childCount; i++) {
				RemoveAllCamerasFromSequencerToPostProcess(go.transform.GetChild(i).gameObject);
			}			
		}
	
		public override void Activate ()
		{
			base.Activate();
			
			_cutsceneIsActive = true;
			
	        _currentSequenceFinished = false;
			
			_currentSequence = 0;
			
			// With no sequences the cutscene ends at once, so a condition waiting on
			// CutsceneIsActive passes right away.
			if (sequences.Count==0) {
				_cutsceneIsActive = false;
				return;
			}			
			
			sequences[_currentSequence].gameObject.SetActive(true);
			sequences[_currentSequence].Play ();
			sequences[_currentSequence].PlaybackFinished = PlaybackFinished;
	        HUD_Controller.ShowSubtitles("Some text from uSequencer Player");
			PlayerRoot.HideModel ();
			HUD_Controller.SetVisible(false);
			if (MainSingleton.TutorialRoot != null)
				MainSingleton.TutorialRoot.HUD.SetVisibleOnPause(false);
			
			// Cameras under all sequences are attached up front, not only the first one's, so
			// Process needs no extra setup when it switches sequences.
			foreach (USSequencer sequencer in sequences)
				AddAllCamerasFromSequencerToPostProcess(sequencer.gameObject);
		}

		private void FinishSequnces()
		{
			foreach (USSequencer seq in sequences)
			{
				RemoveAllCamerasFromSequencerToPostProcess(seq.gameObject);
				// Cameras under each sequence are destroyed after release, so a later Activate
				// finds none of these cameras to attach.
				foreach (Camera child in seq.GetComponentsInChildren<Camera>())
					LevelBuilderUtility.DestroySafe(child.gameObject);
			}
		
			HUD_Controller.SetVisible(true);
			if (MainSingleton.TutorialRoot != null)
				MainSingleton.TutorialRoot.HUD.SetVisibleOnPause(true);
			
			CameraRoot.UnityCamera.enabled = true;
			UICamera.mainCamera.enabled = true;
			HUD_Controller.HideSubtitles();
			PlayerRoot.ShowModel();
			PlayerRoot.SetPlayerIdleInCoverForce();
		}
	
		public override void Process ()
		{
			base.Process();
			
	        // if this sequence is done, move to the next
	        if ( _currentSequenceFinished )
	        {
	            _currentSequenceFinished = false;

	            // if we have another sequence lined up, then play it
	            if ( _currentSequence + 1 < sequences.Count )
	            {
	                // we need to stop the current sequence, since some events leave 
	                // some data behind (particle systems etc)
	                // stop it BEFORE changing in case something changes based on the current

	                sequences[ _currentSequence ].Stop();
					sequences[ _currentSequence ].gameObject.SetActive(false);
	                _currentSequence++;
					
					sequences[_currentSequence].gameObject.SetActive(true);
					sequences[_currentSequence].Play ();
					sequences[_currentSequence].PlaybackFinished = PlaybackFinished;
					
	                _currentSequenceFinished = false;
	            }
	            // otherwise, we're done, cleanup
	            else
	            {
					FinishSequnces();
					
					// Only the last sequence is still active here; Process deactivated the earlier
					// ones as it moved past them.
					sequences[_currentSequence].gameObject.SetActive(false);
					_cutsceneIsActive = false;
	            }
	        }		
			
		}

		public void SetInactive()
		{
			foreach(USSequencer seq in sequences)
				seq.gameObject.SetActive(false);
		}
	}
}
