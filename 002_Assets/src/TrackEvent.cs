/*
 * Abstract base for timed track events that hold an event time and an id. Subclasses supply the
 * activation time. RequiresActivation runs OnActivate once that time is reached and returns true,
 * and ActiveUpdate then decides on each update whether the event is finished.
 */
using UnityEngine;

/// <summary>
/// 運動イベント
/// ルーチンにならないのでMonoBehabiourを継承しない。
/// </summary>
public abstract class TrackEvent{

    // なんでもかんでも静的宣言してしまうのはよくないが、
    // 今回汎用性とかそんな面倒なこと考えずに決め打ちで行く
    public static float BPM;

    float _eventTime;
    // TimeRunnerのタイムと一緒に管理する
    public float TrackEventTime {
        set { _eventTime = value; }
        get { return _eventTime; }
    }

    int _id;
    public int TrackEventId {
        set { _id = value; }
        get { return _id; }
    }

    // アクティベーションタイム
    // このタイムに到達すると、イベントが実行される
    public abstract float ActivationTime {
        get;
    }

    protected TrackEvent(float _eventTime, int _id) {
        TrackEventTime = _eventTime;
        TrackEventId = _id;
    }

    /// <summary>
    /// For example, with ActivationTime 2.0 a track time of 1.9 returns false, while 2.0 or later
    /// runs OnActivate and returns true, and it does so on every such call.
    /// </summary>
    public bool RequiresActivation(float _trackTime) {
        if(ActivationTime <= _trackTime) {
            OnActivate(_trackTime);
            return true;
        }
        return false;
    }

    // アクティベーションの直前に実行される処理
    public abstract void OnActivate(float _trackTime);

    // トラックイベントが撤去される必要があるか否か。
    // これがtrueの時TimeRunnerのリストから外される
    public abstract bool ActiveUpdate(float _trackTime);
}
