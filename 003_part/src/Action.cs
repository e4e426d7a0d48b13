using System;

/// <summary>
/// Explicit values keep saved or serialized states stable if members are reordered.
/// </summary>
[Serializable]
public enum Action { //Player Action States
    Stand = 0,
    Crouch = 1,
    Prone = 2,
}
