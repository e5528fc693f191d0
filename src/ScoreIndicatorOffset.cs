/*
 * Stacks score indicators vertically. Each indicator enabled sits at its start height plus its own
 * offset plus a static offset shared by all instances, which then moves by staticHeight for the
 * next indicator.
 */
using UnityEngine;

public class ScoreIndicatorOffset : MonoBehaviour
{
    [SerializeField] private float offset, startHeight;
    [SerializeField] private static float staticOffset = 0;
    [SerializeField] private float staticHeight = -160;

    // Start is called before the first frame update
    void Start()
    {

    }
    void Awake()
    {
        startHeight = transform.localPosition.y;
    }
    public void SetOffset(float offset)
    {
        this.offset = offset;
    }
    public void OnEnable()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, startHeight + offset + staticOffset, transform.localPosition.z);
        staticOffset += staticHeight;
    }
    public void OnDisable()
    {
        // Gives back this indicator's slot, so with staticHeight -160 the next indicator enabled
        // lands where this one was.
        staticOffset -= staticHeight;
        gameObject.SetActive(false);
    }
}
