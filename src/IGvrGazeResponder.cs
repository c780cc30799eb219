using UnityEngine.EventSystems;

/// @brief Implemented by GameObjects that need to respond to gaze events.
public interface IGvrGazeResponder
{
  // Callbacks below mirror the UI.IPointerXXXHandler interfaces in Unity UI.

  /// @brief Called if the user's gaze begins hovering over this object.
  void OnGazeEnter();

  /// @brief Called if the user's gaze stops hovering over this object.
  void OnGazeExit();

  /// @brief Called if the user triggers this object.
  void OnGazeTrigger();
}
