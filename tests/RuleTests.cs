using System;
using UnityEngine;
using Xunit;

public class MoveObjectInteractionTests
{
    [Fact]
    public void FromOffsetPlaysBackWhenInRangeAndTowardTheOffsetWhenOutOfIt()
    {
        Sim.Boot();
        MoveObjectInteraction door = Sim.Obj("Door").GetComponent<MoveObjectInteraction>();
        object fromOffset = Enum.Parse(typeof(MoveObjectInteraction).GetField("m_interactionResult", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).FieldType, "FromOffset");
        Scenes.Set(door, "m_interactionResult", fromOffset);

        Sim.Run("press A", "wait 1");
        Assert.InRange(door.transform.localEulerAngles.y, 0f, 10f);
        Sim.Run("key r", "wait 1");
        Assert.InRange(door.transform.localEulerAngles.y, 80f, 90.1f);
    }
}

public class WarpMoverTests
{
    [Fact]
    public void LeavingTheFirstWarpPointLowersWhatItRaised()
    {
        Sim.Boot();
        Assert.Equal(2f, Sim.Obj("Welcome").transform.position.y, 2);
        Sim.Run("press A", "wait 1");
        Assert.Equal("Living", GameManager.Instance().WarpManager.GetWarpPoint(GameManager.Instance().WarpMover.GetCurrentWarpPointInt()).name);
        Assert.Equal(1f, Sim.Obj("Welcome").transform.position.y, 2);
    }
}
