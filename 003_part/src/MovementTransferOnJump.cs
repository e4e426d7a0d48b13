/*
 * Serializable enum with FPSMovementTransferOnJump's four member names, valued 0 to 3.
 */
using System;

[Serializable]
public enum MovementTransferOnJump {
    None,
    InitTransfer,
    PermaTransfer,
    PermaLocked,
}
