/*
 * Stores an in-progress game as JSON text in save.bin under the folder from LORNEREX.Utils. The
 * save holds the level type, every ball's motion and level, and the shooting and score values.
 * Load, Save and Delete each build the path the same way. SBall keeps vectors as plain float
 * arrays, with helpers to convert them to and from Unity vectors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class SaveData 
{
    [SerializeField]
    public LevelType levelType;
    [SerializeField]
    public  List<SBall> balls;

    [SerializeField]
    public float shootAngle;
    [SerializeField]
    public int maxBallCount;
    [SerializeField]
    public int totalScore;

    [SerializeField]
    public float touchAreaBeginAngle;

    /// <summary>
    /// Returns null both when the file is missing and when reading or parsing throws, so callers
    /// cannot tell the two cases apart.
    /// </summary>
    public static SaveData Load()
    {
        var path = Path.Combine(LORNEREX.Utils.GetPathBasedOnOS(), "save.bin");

        if (!File.Exists(path))
        {
            return null;
        }

        try
        {
            var json = File.ReadAllText(path);
            var saveData = JsonUtility.FromJson<SaveData>(json);
            return saveData;
        }
        catch (Exception)
        {
            return null;
        }

    }

    public static void Save(SaveData saveData)
    {

        var path = Path.Combine(LORNEREX.Utils.GetPathBasedOnOS(), "save.bin");

        var json = JsonUtility.ToJson(saveData);
        // Overwrites any earlier save.
        File.WriteAllText(path, json);

    }

    public static void Delete()
    {

        var path = Path.Combine(LORNEREX.Utils.GetPathBasedOnOS(), "save.bin");

        // Deleting when no save exists does nothing.
        if (!File.Exists(path)){ 
            return;
        }
        File.Delete(path);
    }

}

[Serializable]
public class SBall
{
    [SerializeField]
    public float[] velocity;
    [SerializeField]
    public float angularVelocity;

    [SerializeField]
    public float[] position;
    [SerializeField]
    public int level;


    public void SetVelocity(Vector2 vector)
    {
        this.velocity = new float[] { vector.x, vector.y };
    }
    public void SetPosition(Vector3 vector)
    {
        this.position = new float[] { vector.x, vector.y, vector.z };
    }

    public Vector2 GetVelocity()
    {
        // velocity needs at least two elements here, and position needs at least three in
        // GetPosition.
        return new Vector2(velocity[0], velocity[1]);
    }

    public Vector3 GetPosition()
    {
        return new Vector3(position[0], position[1], position[2]);
    }

}
