/*
 * Declares what a level exposes: its ball objects, progress state, difficulty type, index, save
 * data, shot count and ball limits, and a clear method. The two enums list the allowed type and
 * state values.
 */
using System.Collections.Generic;
using UnityEngine;

public enum LevelType
{
    Easy,
    Hard,
    Endless,
    Hell
}

public enum LevelState
{
    Disabled,
    Enabled,
    EnabledAndCompleted
}

public interface ILevelProperty
{
    List<GameObject> ballGameObjects {
        get;
    }
    LevelState state {
        get; set;
    }
    LevelType type
    {
        get;
    }
    int index
    {
        get; set;
    }
    SaveData saveData
    {
        get;
        set;
    }
    GameObject startIgnoreWallObject
    {
        get; set;
    }
    int ballSpeed { get;}
    int shoots
    {
        get;
    }
    bool canShoot {
        get;
    }
    int maxBallCount
    {
        get;
        set;
    }
    int maxBallLevel { get; }
    void clear();
}
