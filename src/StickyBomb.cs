/*
 * A projectile that spins about RotationAxis until it touches a stage object. It then attaches to
 * the nearest skinned-mesh bone of that object through its Chaser, storing its offset and rotation
 * in the bone's local frame. Once stuck, its scale pulses. Touching a SleepingBubble makes it fail
 * instead, and it becomes a free physics body that is knocked back and falls. Being stuck or
 * failed blocks any further trigger handling.
 */
using System;
using System.Linq;
using UnityEngine;

public class StickyBomb : MonoBehaviour
{
    public Transform CachedTransform { get; private set; }
    public Rigidbody CachedRigidbody { get; private set; }
    public Chaser CachedChaser { get; private set; }
    
    public StageObjectBase StickingTarget { get; private set; }
    
    public bool HasSticked { get { return this.StickingTarget != null; } }
    
    public Vector3 Forward = Vector3.forward;
    public Vector3 RotationAxis = Vector3.zero;
    public float RotationSpeed = 720f;

    private bool _failed = false;
    public bool HasFailed { get { return _failed; } }
    
    void Awake()
    {
        this.CachedTransform = this.transform;
        // Fail needs the Rigidbody and sticking needs the Chaser on this same object.
        this.CachedRigidbody = this.rigidbody;
        this.CachedChaser = this.GetComponent<Chaser>();
    }
    
    void Update()
    {
        if (_failed) return;
        
        if (!this.HasSticked)
        {
            if (this.RotationAxis != Vector3.zero)
            {
                // Spins RotationSpeed degrees per second about a world-space axis, premultiplied
                // onto the current rotation. A zero axis means no spin.
                this.transform.rotation = Quaternion.AngleAxis(this.RotationSpeed * Time.deltaTime, this.RotationAxis) * this.transform.rotation;
            }
        }
        else
        {
            // Scale pulses once per second between 1 and 1.3. The negative half of the sine is
            // clamped, so the bomb rests at 1 for half of each cycle.
            this.transform.localScale = Vector3.one * (1 + Mathf.Max((0.3f*Mathf.Sin(Time.time*2*Mathf.PI)), 0));
        }
    }
    
    void OnTriggerEnter(Collider otherCollider)
    {
        if (otherCollider.gameObject == this.gameObject || this.HasSticked || _failed)
            return;
        
        // 睡眠バブルには付着できない.
        if (otherCollider.transform.GetComponentInParent<SleepingBubble>())
        {
            Fail();
            return;
        }            
        
        // Any StageObjectBase found is stored even if no bone qualifies later. The bomb then
        // counts as stuck and stops spinning without following a bone.
        this.StickingTarget = otherCollider.transform.GetComponentInParent<StageObjectBase>();
        
        if (this.StickingTarget)
        {
            var stickingCandidates = this.StickingTarget.GetComponentsInChildren<SkinnedMeshRenderer>().SelectMany(mr => mr.bones);
            // Bones are filtered by name for some target types: eye bones for Slime, bones
            // starting with "arm" for Plant, and bones starting with "core" (any case) for
            // UndeadKnight.
            if (this.StickingTarget is Slime)
            {
                stickingCandidates = stickingCandidates.Where(t => t.name != "eye_L" && t.name != "eye_R");
            }
            else if (this.StickingTarget is Plant)
            {
                stickingCandidates = stickingCandidates.Where(t => !t.name.StartsWith("arm"));
            }
            else if (this.StickingTarget is UndeadKnight)
            {
                stickingCandidates = stickingCandidates.Where(t => !t.name.ToLower().StartsWith("core"));
            }
            
            if (stickingCandidates.Any())
            {
                stickingCandidates = stickingCandidates
                        .OrderBy(t => (t.position - this.transform.position).sqrMagnitude)
                        .ToArray();
                var stickingTarget = stickingCandidates.First();
                
                Quaternion inversedRotation = Quaternion.Inverse(stickingTarget.rotation);
                // The offset and rotation are expressed in the bone's local frame, so the Chaser
                // can keep the bomb in the same pose relative to the bone as it moves.
                this.CachedChaser.Position = inversedRotation * (this.transform.position - stickingTarget.position);
                this.CachedChaser.Rotation = (inversedRotation * this.transform.rotation).eulerAngles;
                this.CachedChaser.ChangeTarget(stickingTarget);
            }
        }
    }
    
    private void Fail()
    {
        _failed = true;
        this.gameObject.layer = LayerMask.NameToLayer("PhysicsEffect");
		this.CachedRigidbody.isKinematic = false;
        this.CachedRigidbody.useGravity = true;
        // Pushes back along -Forward, strongly upward and with random scatter. Acceleration mode
        // makes the push independent of mass.
        this.CachedRigidbody.AddForce(-this.Forward*50 + Vector3.up * 100 + UnityEngine.Random.onUnitSphere * 50, ForceMode.Acceleration);
        this.CachedRigidbody.AddTorque(this.RotationAxis * -200 + UnityEngine.Random.onUnitSphere * 50, ForceMode.Acceleration);
        // Turning off trigger mode makes the collider solid, so the falling bomb collides with
        // geometry.
        this.GetComponent<Collider>().isTrigger = false;
    }
}
