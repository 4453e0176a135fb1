/*
 * Reads the StateInfoAttribute flags attached to a Character.State value, using
 * EnumExtensions.GetAttribute.
 */
using System;

public static class StateExtensions
{
	public static bool IsPlayingState(this Character.State state)
	{
		// A state without the attribute yields null here, so the property access throws. Every
		// state passed to these methods needs a StateInfoAttribute.
		var attribute = state.GetAttribute<StateInfoAttribute>();
		
		return attribute.IsPlayingState;
	}
	
	public static bool IsMovingState(this Character.State state)
	{
		var attribute = state.GetAttribute<StateInfoAttribute>();
		
		return attribute.IsMovingState;
	}
	
	public static bool HandleWayPointState(this Character.State state)
	{
		var attribute = state.GetAttribute<StateInfoAttribute>();
		
		return attribute.HandleWayPointState;
	}
	
}

public class StateInfoAttribute : Attribute
{
	/// <summary>
	/// The internal constructor limits use of the attribute to this assembly.
	/// </summary>
	internal StateInfoAttribute(
		bool isPlayingState,
		bool isMovingState,
		bool handleWayPointState	
		)
	{
		IsPlayingState = isPlayingState;
		IsMovingState = isMovingState;
		HandleWayPointState = handleWayPointState;
	}
	public bool IsPlayingState { get; private set; }
	public bool IsMovingState { get; private set; }
	public bool HandleWayPointState { get; private set; }
}
