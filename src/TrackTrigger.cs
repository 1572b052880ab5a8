using UnityEngine;

/// <summary>
/// A trigger box on a stage or the tutorial: a spawn point passed in order, the end point, an
/// out-of-track zone, or the tutorial's turn and finish zones.
/// </summary>
public class TrackTrigger : MonoBehaviour
{
    public enum Kind
    {
        SpawnPoint,
        EndPoint,
        OutOfTrack,
        TurnZone,
        FinishZone
    }

    public Kind kind;

    private void OnTriggerEnter(Collider other)
    {
        switch (kind)
        {
            case Kind.SpawnPoint:
                // Only the next checkpoint counts, so checkpoints are passed in order.
                if (GameManager.instance.nextCheckPointToReach == gameObject)
                {
                    GameManager.instance.lastSpwanPoint = gameObject;
                    GameManager.instance.GetNextCheckPoint();
                }
                break;
            case Kind.EndPoint:
                if (GameManager.instance.gameState == GameManager.GameState.start)
                {
                    GameManager.instance.LevelComplete();
                }
                break;
            case Kind.OutOfTrack:
                GameManager.instance.CheckIfRewardedAvailable();
                break;
            case Kind.TurnZone:
                TutorialManager.instance.SetRotationPart();
                break;
            case Kind.FinishZone:
                TutorialManager.instance.TutorialComplete();
                break;
        }
    }
}
