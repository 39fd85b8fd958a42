/*
 * Animates four blend shapes of the skinned mesh toward random targets. In each one-second cycle,
 * every weight is interpolated from the value captured at the end of the last cycle toward its
 * target. When the cycle ends, the reached weights are captured and new targets are picked.
 */
using UnityEngine;

public class LakeMotion : MonoBehaviour
{
    private float up, down, left, right;
    /// <summary>
    /// Because this starts at 2 while a cycle is 1, blendFraction is negative for the first second
    /// and Mathf.Lerp clamps it to 0. With every old and target value still zero, the mesh holds
    /// still until the first targets are picked.
    /// </summary>
    private float timer = 2f;

    private float old_up, old_down, old_left, old_right;

    private float time = 1f;

    private SkinnedMeshRenderer skr;

    // Start is called before the first frame update
    void Start()
    {
        skr = gameObject.GetComponent<SkinnedMeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
            timer = 0;

        // Fraction of the cycle completed; for example, a timer of 0.25 gives 0.75 of the way to
        // the targets.
        float blendFraction = ((time - timer) / time);

        gameObject.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, Mathf.Lerp(old_up, up, blendFraction));
        gameObject.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(1, Mathf.Lerp(old_down, down, blendFraction));
        gameObject.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(2, Mathf.Lerp(old_left, left, blendFraction));
        gameObject.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(3, Mathf.Lerp(old_right, right, blendFraction));

        
        if (timer == 0)
        {
            old_up = skr.GetBlendShapeWeight(0);
            old_down = skr.GetBlendShapeWeight(1);
            old_left = skr.GetBlendShapeWeight(2);
            old_right = skr.GetBlendShapeWeight(3);

            // This is the integer overload, so targets are whole numbers from 0 to 99.
            up = Random.Range(0, 100);
            down = Random.Range(0, 100);
            left = Random.Range(0, 100);
            right = Random.Range(0, 100);

            timer = time;
        }
       
    }
}
