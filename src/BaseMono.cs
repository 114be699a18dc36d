/*
 * Base MonoBehaviour that gives subclasses overridable, empty Unity message methods and a simple
 * elapsed-time check. IsTimeGetTime starts the timer and IsTimeTrigger tests it. Both calls must
 * pass the same flag: true compares against unscaled real time since startup, while false
 * accumulates scaled frame time in releaseTime.
 */
using UnityEngine;

public class BaseMono : MonoBehaviour {
    [HideInInspector]
    public float releaseTime;

    public void IsTimeGetTime(bool _isTimeScale) {
        if (_isTimeScale) {
            releaseTime = Time.realtimeSinceStartup;
        } else {
            // Resetting to zero lets the deltaTime branch of IsTimeTrigger count up from the
            // start.
            releaseTime = 0;
        }
    }
    public bool IsTimeTrigger(bool _isTimeScale, float time) {
        if (_isTimeScale) {
            // For example, if the timer started at 10.0 and time is 2, this returns true once real
            // time reaches 12.0, regardless of Time.timeScale.
            if (Time.realtimeSinceStartup - releaseTime >= time) {
                return true;
            }
            return false;
        } else {
            // This adds the frame's scaled time on every call, so it should be called once per
            // frame to measure time correctly.
            releaseTime += Time.deltaTime;
            if (releaseTime >= time) {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// 继承覆写OnEnable  OnDisable
    /// 必须调用基类
    /// </summary>
    public virtual void Awake() {

    }
    public virtual void OnEnable() {

    }
    public virtual void OnDisable() {
    }
    public virtual void FixedUpdate() {

    }
    public virtual void Start() {

    }
    public virtual void OnDestroy() {

    }
    public virtual void Update() {

    }
    public virtual void LateUpdate() {

    }
    public virtual void OnGUI() {

    }
    public virtual void OnTriggerEnter(Collider other) {

    }
    public virtual void OnCollisionEnter(Collision collisionInfo) {

    }
    public virtual void OnTriggerEnter2D(Collider2D c) {

    }
    public virtual void OnBecameInvisible() {

    }
    public virtual void OnDrawGizmos() {

    }


}
