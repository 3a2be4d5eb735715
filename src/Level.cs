/*
 * Holds the state and mechanics shared by the level modes: the live ball objects, the limit on how
 * many may exist, the shot and creation counters, the levels already seen, and the guide tip.
 * Subclasses create balls with instantiateBall, which loads the Ball prefab and routes its boom
 * back through an ILevel cast to the subclass's ballBoom. They then register each ball with
 * addBallObject and drop it with removeBallObject; both raise the count events and recompute
 * canShoot. addMaxBallCount only raises the limit, and clear resets everything for a new round.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public interface ILevelProtected
{
    void clear();
}

// 游戏等级（规则）
public class Level: ILevelProperty, ILevelProtected
{
    public event BallCountChangedEventHandler ballCountChangedEventHandler;
    public event BallCountFullEventHandler ballCountFullEventHandler;
    public event ShakeBorderEventHandler shakeBorderEventHandler;
    public event NewBallEventHandler newBallEventHandler;

    protected int initMaxBallCount;
    protected int completeLevel;

    protected LevelState _state;
    public LevelState state
    {
        get
        {
            return this._state;
        }
        set
        {
            this._state = value;
        }
    }

    // 几个属性不能更改
    protected LevelType _type;
    public LevelType type
    {
        get
        {
            return this._type;
        }
    }

    protected int _index;
    public int index
    {
        get
        {
            return this._index;
        }
        set
        {
            this._index = value;
        }
    }

    protected SaveData _saveData;
    public SaveData saveData
    {
        get
        {
            return this._saveData;
        }
        set
        {
            this._saveData = value;
        }
    }

    protected int _ballSpeed;
    public int ballSpeed
    {
        get
        {
            return this._ballSpeed;
        }
    }

    protected int _shoots;
    public int shoots
    {
        get
        {
            return this._shoots;
        }
    }

    /// <summary>
    /// Creation counter: copied into each new ball's index before addBallObject increments it, and
    /// reset by clear.
    /// </summary>
    protected int _ballIndex;

    protected bool _canShoot;
    public bool canShoot
    {
        get
        {
            return this._canShoot;
        }
    }

    protected int _maxBallCount;
    public int maxBallCount
    {
        get
        {
            return this._maxBallCount;
        }
        set
        {
            this._maxBallCount = value;
        }
    }

    protected GameObject _startIgnoreWallObject;

    /// <summary>
    /// Highest level seen so far. displayedLevels starts as {1, 2, 3} in the constructor and in
    /// clear, and the shown code only adds to it, so Max never sees an empty list.
    /// </summary>
    public int maxBallLevel {
        get {
            return displayedLevels.Max();
        }
    }

  
    // startIgnoreWallObject
    public GameObject startIgnoreWallObject
    {
        get
        {
            return this._startIgnoreWallObject;
        }
        set
        {
            this._startIgnoreWallObject = value;
        }
    }


   protected List<GameObject> _ballGameObjects;
    public List<GameObject> ballGameObjects
    {
        get
        {
            return this._ballGameObjects;
        }
    }

    /// <summary>
    /// Defaults: limit 6, completion level 11, speed 1400, shooting allowed, levels 1 to 3 seen.
    /// Subclass constructors run after this and overwrite the limit and the completion level.
    /// </summary>
    public Level()
    {
        initMaxBallCount = 6;
        // 一般为11
        completeLevel = 11;

        _ballSpeed = 1400;
        _canShoot = true;
        _ballGameObjects = new List<GameObject>();
        var list = new List<int>();
        list.Add(1);
        list.Add(2);
        list.Add(3);
        displayedLevels = list;
        _maxBallCount = initMaxBallCount;
    }

    protected GameObject tipObject;
    // 根据name生成Tip
    protected GameObject createTip(string name)
    {
        // Shooting stays off until the tip's hide handler turns it back on.
        this._canShoot = false;
        GameObject obj = (GameObject)Resources.Load("Prefabs/" + name);
        tipObject = GameObject.Instantiate(obj, obj.transform.position, Quaternion.identity);
        tipObject.name = "LevelTip";
        var tip = tipObject.GetComponent<TipPanel>();
        // On hide, tipObject is cleared before initBalls runs, because initBalls returns early
        // while tipObject is set.
        tip.hideEventHandler += () =>
        {
            this._canShoot = true;
            this.tipObject = null;
            ((ILevel)this).initBalls();
        };
        return this.tipObject;
    }

    /// <summary>
    /// Does nothing without listeners; otherwise it passes the ball's x, y position and its
    /// lastVelocity.
    /// </summary>
    protected void showNewBallTip(GameObject otherBallObject)
    {
        if (this.newBallEventHandler == null)
        {
            return;
        }

        var otherBall = otherBallObject.GetComponent<Ball>();
        var position = otherBallObject.transform.position;
        this.newBallEventHandler(new Vector2(position.x, position.y), otherBall.lastVelocity);
    }

    /// <summary>
    /// Levels already announced. It is a List, so duplicates can appear when saved balls are
    /// restored; IndexOf and Max are unaffected.
    /// </summary>
    protected List<int> displayedLevels;
    protected void addBallObject(GameObject ballObject)
    {
        addBallObject(ballObject, false);
    }

    /// <summary>
    /// Each ball the shown levels track goes through here. With isShoot, a shot made while 7 of 8
    /// balls exist adds one to shoots, brings the count to 8 and turns canShoot false.
    /// </summary>
    protected void addBallObject(GameObject ballObject, bool isShoot)
    {
        _ballGameObjects.Add(ballObject);
        _ballIndex++;
        _shoots += isShoot ? 1 : 0;
        ballCountChanged();
    }

    protected void removeBallObject(GameObject ballObject)
    {
        _ballGameObjects.Remove(ballObject);
        ballCountChanged();
    }

    private void ballCountChanged()
    {
        if (this.ballCountChangedEventHandler != null)
        {
            this.ballCountChangedEventHandler(_ballGameObjects.Count, _maxBallCount, 0);
        }

        if (ballCountFullEventHandler != null)
        {
            ballCountFullEventHandler(_ballGameObjects.Count == _maxBallCount);
        }
        // canShoot follows the count: with a limit of 8, 7 balls allow a shot and 8 do not.
        _canShoot = _ballGameObjects.Count < _maxBallCount;
    }

    /// <summary>
    /// Raises the limit and reports it with addCount, but leaves _canShoot and the full flag
    /// unchanged until the next add or remove.
    /// </summary>
    protected void addMaxBallCount(int addCount)
    {
        _maxBallCount += addCount;
        if (ballCountChangedEventHandler != null)
        {
            ballCountChangedEventHandler(_ballGameObjects.Count, _maxBallCount, addCount);
        }
    }

    protected static void vibrate()
    {
        Handheld.Vibrate();
    }

    protected static void taptic(int l)
    {

    }

    protected void shakeBorder()
    {
        if (shakeBorderEventHandler != null)
        {
            shakeBorderEventHandler();
        }
    }

    /// <summary>
    /// The short overload, used for shots, makes balls that ignore the bottom wall.
    /// </summary>
    protected Ball instantiateBall(int level)
    {
        return this.instantiateBall(level, true);
    }

    protected Ball instantiateBall(int level, bool isIgnoreBottomWall)
    {
        GameObject obj = (GameObject)Resources.Load("Prefabs/Ball");

        obj = GameObject.Instantiate(obj);
        // The name is set on the copy, so the loaded prefab stays as it is.
        obj.name = "Ball_" + _ballGameObjects.Count;

        var ball = obj.GetComponent<Ball>();
        ball.completeLevel = completeLevel;
        ball.isIgnoreBottomWall = isIgnoreBottomWall;

        if (this._startIgnoreWallObject != null)
        {
            ball.startIgnoreWallObject = this._startIgnoreWallObject;
        }

        // Each boom is forwarded to the subclass's ballBoom through the ILevel cast, which needs
        // the runtime object to implement ILevel.
        ball.ballIsBoomEventHandler += (ballObject, otherBallObject) =>
        {
            ((ILevel)this).ballBoom(ballObject, otherBallObject);
        };
        // The index is read before the caller's addBallObject increments _ballIndex, so balls
        // created in a round get 0, 1, 2 and so on.
        ball.index = _ballIndex;
        ball.level = level;

        return ball;
    }

    // 清理球（除了冻结等级）
    public void clear()
    {
        // Walks the list from the end, removing and destroying each ball; no count events are
        // raised here.
        var count = _ballGameObjects.Count;
        for (var i = 0; i < count; i++)
        {
            var ballObject = _ballGameObjects[count - 1 - i];
            _ballGameObjects.Remove(ballObject);
            GameObject.Destroy(ballObject);
        }

        displayedLevels = new List<int>() { 1, 2, 3 }; // 恢复1 2 3
        _shoots = 0;
        _ballIndex = 0;
        _maxBallCount = initMaxBallCount;
        _canShoot = true;
    }
}
