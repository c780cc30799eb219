namespace Gvr.Internal {
  /// A platform-specific interface to the GVR controller API. This is private to the Gvr namespace;
  /// apps should use the GvrController static class for access to controller data, and subscribe
  /// to the GvrControllerInput component for controller events.
  interface IControllerProvider {

    /// Requests that the controller disable its sensors due to the application pausing.
    void OnPause();

    /// Tells the controller to resume using sensor data to track state.
    void OnResume();

    /// Reads the current controller state.
    void ReadState(ControllerState outState);
  }
}
