using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves both cubes by (-2, 2, 0) from where they start and back, forever; cubeB uses the generic
/// getter/setter form of the same tween.
/// </summary>
public class Basics : MonoBehaviour
{
    public Transform cubeA, cubeB;

    // Start is called before the first frame update
    private void Start()
    {
        // ANIMATION BASICS

        // Initialize DOTween
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // Create an animation for cubeA
        cubeA.DOMove(new Vector3(-2, 2, 0), 1)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);

        // Second animation for cubeB
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);
    }
}
