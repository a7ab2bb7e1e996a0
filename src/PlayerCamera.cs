/*
 * Moves the camera each physics step toward a target position plus an offset. With several
 * camera-trackable players the target is their centroid, and the offset's z backs away as their
 * greatest distance grows. With one player it follows the chest at a fixed offset. Offset changes
 * run as Timing coroutines that lerp currentOffset, and isTransitioningOffset stops new zoom
 * transitions while one runs. Smoothing comes from a curve over the x-y distance, except during
 * the first two seconds. ForcePositionToCenterOfPlayers jumps straight to the framing.
 */
using MovementEffects;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    /// <summary>
    /// Cached by Instance on the first lookup.
    /// </summary>
    private static PlayerCamera _instance;
    private Vector3 singleplayerDefaultOffset = new Vector3(0, 0.56f, -6);
    private Vector3 multiplayerDefaultOffset = new Vector3(0, 0.56f, -12);
    private Vector3 targetPosition;
    private Vector3 currentOffset;
    [SerializeField]
    private AnimationCurve DistanceToDesiredPositionVsSmoothTime;
    [Header("Multiplayer")]
    [SerializeField]
    private AnimationCurve PlayerDistanceHorizontalVsCameraZPosition;
    [SerializeField]
    private AnimationCurve PlayerDistanceVerticalVsCameraZPosition;
    [SerializeField]
    public float MultiplayerZoomTransitionDuration = 1;
    /// <summary>
    /// Grows from zero in FixedUpdate and sets how long the fixed restart smoothing lasts.
    /// </summary>
    private float restartTimeElapsed;
    private float RestartDampTime = 0.15f;
    private float RestartTimeDuration = 2f;
    private Vector3 velocity;
    private bool isTransitioningOffset;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere( transform.position, 1 );
        Gizmos.DrawWireSphere( targetPosition, 0.5f );
        Gizmos.DrawLine( transform.position, targetPosition );
    }

    public static PlayerCamera Instance
    {
        get
        {
            if ( _instance == null )
            {
                _instance = (PlayerCamera)FindObjectOfType( typeof( PlayerCamera ) );
            }
            return _instance;
        }
    }

    /// <summary>
    /// With no trackable players, target and offset keep their last values and the camera keeps
    /// easing toward them.
    /// </summary>
    void FixedUpdate()
    {
        // Find the number of players
        List<Player> players = FindObjectOfType<GameManager>().Players.Where( p => p.IsCameraTrackable ).ToList();

        // If there is more than one, then multiplayer mode
        if ( players.Count() > 1 )
        {
            float distance = GetFurthestDistanceBetweenPlayers( players );

            targetPosition = GetCentroidOfPlayers( players );
            // The offset is negative so the camera backs away toward -z as the players spread out.
            // One transition runs at a time; when it ends, the next one heads for the distance then.
            if ( !isTransitioningOffset )
            {
                TransitionCameraOffset( new Vector3( 0, 0, -PlayerDistanceHorizontalVsCameraZPosition.Evaluate( distance ) ), MultiplayerZoomTransitionDuration );
            }
        }
        else if (players.Count == 1) // One player, single player mode
        {
            Player player = players.FirstOrDefault();
            if (player != null )
            {
                targetPosition = player.Body.Chest.transform.position;
                currentOffset = singleplayerDefaultOffset;
            }
        }

        // Only x and y count, so zooming along z does not change the smoothing time.
        float distanceToTarget = Vector2.Distance( new Vector2( targetPosition.x + currentOffset.x, targetPosition.y + currentOffset.y ), new Vector2( transform.position.x, transform.position.y ) );
        float smoothTime = DistanceToDesiredPositionVsSmoothTime.Evaluate( distanceToTarget );
        // For the first RestartTimeDuration (2) seconds, a fixed 0.15 replaces the value from the
        // curve.
        restartTimeElapsed += Time.deltaTime;
        if ( restartTimeElapsed < RestartTimeDuration )
        {
            smoothTime = RestartDampTime;
        }

        transform.position = Vector3.SmoothDamp( transform.position, targetPosition + currentOffset, ref velocity, smoothTime );
    }

    public void TransitionCameraOffset( Vector3 newOffset, float transitionDuration )
    {
        Timing.RunCoroutine( DoOffsetTransition( newOffset, transitionDuration ) );
    }

    public void ResetCameraOffset( float transitionDuration )
    {
        Timing.RunCoroutine( DoOffsetTransition( singleplayerDefaultOffset, transitionDuration ) );
    }

    /// <summary>
    /// Lerps from the offset current at start to newOffset over the duration. The last step's t can
    /// exceed 1, but Vector3.Lerp clamps it, so the offset ends exactly on newOffset.
    /// </summary>
    private IEnumerator<float> DoOffsetTransition( Vector3 newOffset, float transitionDuration )
    {
        float elapsed = 0;
        float t = 0;
        Vector3 startOffset = currentOffset;
        isTransitioningOffset = true;

        while ( t < 1 )
        {
            elapsed += Time.deltaTime;
            t = elapsed / transitionDuration;

            currentOffset = Vector3.Lerp( startOffset, newOffset, t );
            yield return Timing.WaitForOneFrame;
        }
        isTransitioningOffset = false;
    }

    /// <summary>
    /// Plain average of the players' root positions.
    /// </summary>
    private Vector3 GetCentroidOfPlayers( List<Player> players )
    {
        Vector3 sum = Vector3.zero;
        foreach ( Player p in players )
        {
            sum += p.transform.position;
        }

        return sum / players.Count;
    }

    /// <summary>
    /// Checks every ordered pair, so each distance is measured twice; a single player gives 0.
    /// </summary>
    private float GetFurthestDistanceBetweenPlayers( List<Player> players )
    {
        float furthestDistance = 0;
        foreach ( Player left in players )
        {
            foreach ( Player right in players.Where( p => p != left ) )
            {
                float newDistance = Vector3.Distance( left.transform.position, right.transform.position );
                if ( newDistance > furthestDistance )
                {
                    furthestDistance = newDistance;
                }
            }
        }

        return furthestDistance;
    }

    /// <summary>
    /// Sets target and offset at once with no smoothing. With several players z comes from the
    /// distance curve and x and y from the multiplayer default; the camera then takes the target's
    /// x and y and the offset's z directly.
    /// </summary>
    public void ForcePositionToCenterOfPlayers( List<Player> players )
    {
        targetPosition = GetCentroidOfPlayers( players );
        if ( players.Count > 1 )
        {
            currentOffset = multiplayerDefaultOffset;

            currentOffset.z = -PlayerDistanceHorizontalVsCameraZPosition.Evaluate( GetFurthestDistanceBetweenPlayers( players ) );
        }
        else
        {
            currentOffset = singleplayerDefaultOffset;
        }
        transform.position = new Vector3( targetPosition.x, targetPosition.y, currentOffset.z );
    }

    private void SetCameraDistance( float distance )
    {
        transform.position = new Vector3( transform.position.x, transform.position.y, -distance );
    }
}
