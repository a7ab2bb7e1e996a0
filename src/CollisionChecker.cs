using System.Collections.Generic;
using UnityEngine;
using System.Linq;

// This script should only be attached to objects that are moving around, not stationary, because it uses OnTrigger events
// If it is stationary, it will have trouble tracking objects that leave or join its collider (OnTrigger events will not
// be called)
public class CollisionChecker : MonoBehaviour {
    public bool IgnoreTriggers = true;
    public CollisionCheckerType CheckerType;
    public bool Collided;

    private Collider col;

    public List<Collider> IgnoredColliders;
    public List<Collider> CollidingObjects;

    void Start()
    {
        col = GetComponent<Collider>();
    }

    void Update()
    {
        // Get a list of all objects that have moved away since last update,
        // then remove all objects that have left this object
        var removedobjects = new List<Collider>();
        foreach (var collidingobject in CollidingObjects)
        {
            // A destroyed collider (equal to null) has no bounds to read; the cleaning below drops it.
            if (col == null || collidingobject == null)
                continue;
            // Bounds are axis-aligned boxes, so a collider is dropped only once the boxes stop
            // overlapping. Removals are collected here because changing the list inside foreach
            // would throw.
            if (!col.bounds.Intersects(collidingobject.bounds))
                removedobjects.Add(collidingobject);
        }
        CleanCollidingObjectsList();

        // Applied after the loop, and after cleaning, so destroyed colliders are already gone.
        CollidingObjects = CollidingObjects.Except(removedobjects).ToList();
    }

    // Called when the collider starts to intersect with another
    void OnTriggerEnter(Collider collider)
    {
        // Only the event matching CheckerType adds colliders. Exits remove them whatever the type.
        if (CheckerType == CollisionCheckerType.OnTriggerEnter)
            ProcessInitialCollision(collider);

        CleanCollidingObjectsList();
    }

    // Called when the collider is either still colliding or another collider
    // enters the collider after the original collider has already entered.
    void OnTriggerStay(Collider collider)
    {
        if (CheckerType == CollisionCheckerType.OnTriggerStay)
            ProcessInitialCollision(collider);

        CleanCollidingObjectsList();
    }

    void OnTriggerExit(Collider collider)
    {
        if (IgnoreTriggers && collider.isTrigger) return;
        // Exit uses the same filters as entry, so an ignored collider never clears Collided.
        if (IgnoredColliders.Contains(collider)) return;

        // Any qualifying exit clears Collided, even while other colliders are still listed.
        Collided = false;
        if (CollidingObjects.Contains(collider))
            CollidingObjects.Remove(collider);

        CleanCollidingObjectsList();
    }

    // Called when the collider starts to intersect with another
    void OnCollisionEnter(Collision col)
    {
        if (CheckerType == CollisionCheckerType.OnCollisionEnter)
            ProcessInitialCollision(col.collider);

        CleanCollidingObjectsList();
    }

    // Called when the collider is either still colliding or another collider
    // enters the collider after the original collider has already entered.
    void OnCollisionStay(Collision col)
    {
        if (CheckerType == CollisionCheckerType.OnCollisionStay)
            ProcessInitialCollision(col.collider);

        CleanCollidingObjectsList();
    }

    void OnCollisionExit(Collision col)
    {
        if (IgnoreTriggers && col.collider.isTrigger) return;
        if (IgnoredColliders.Contains(col.collider)) return;

        Collided = false;
        if (CollidingObjects.Contains(col.collider))
            CollidingObjects.Remove(col.collider);

        CleanCollidingObjectsList();
    }

    // This is for the initial collision ONLY
    private void ProcessInitialCollision(Collider collider)
    {
        if (IgnoreTriggers && collider.isTrigger) return;
        if (IgnoredColliders.Contains(collider)) return;

        Collided = true;
        if (!CollidingObjects.Contains(collider))
            CollidingObjects.Add(collider);
    }

    private void CleanCollidingObjectsList()
    {
        // Destroyed colliders compare equal to null under Unity's equality, so they are dropped
        // here.
        CollidingObjects.RemoveAll((o) => { return o == null; });
        // Distinct builds a new list each call, so outside references to the old list stop
        // updating.
        CollidingObjects = CollidingObjects.Distinct().ToList();
    }

    /// <summary>
    /// Checks the GameObject of each tracked collider. Returns false when nothing is tracked.
    /// </summary>
    public bool IsCollidingWithA(System.Type t)
    {
        foreach (var collidingobject in CollidingObjects)
        {
            if (collidingobject != null && collidingobject.GetComponent(t) != null)
                return true;
        }
        return false;
    }
}
