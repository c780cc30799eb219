/// <summary>
/// Lists the connection states a controller can report, from disconnected through scanning and
/// connecting to connected, plus a separate error state for a failed connection.
/// </summary>
public enum GvrConnectionState {
  /// Controller is not connected to the phone. Connect it or check your Bluetooth settings.
  Disconnected,

  /// Currently scanning for controllers.
  Scanning,

  /// In the process of establishing a Bluetooth connection.
  Connecting,

  /// Controller has a Bluetooth connection with the phone and is ready to use.
  Connected,

  /// Failed to establish a Bluetooth connection. Might retry, there is dummy emulation
  /// available if controller is missing or unresponsive.
  Error}
