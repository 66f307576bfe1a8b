/*
 * Scrolls a material's main texture offset by velocity units per second, in edit mode as well; the
 * material itself changes, so every renderer using it scrolls too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OffsetMaterial: MonoBehaviour
{
  public Material material;
  public Vector2 velocity;

    void Update()
    {
    	if(material != null)
    	{
    		Vector2 tmpOffset = material.mainTextureOffset;
    		tmpOffset.x += velocity.x * Time.deltaTime;
			tmpOffset.y += velocity.y * Time.deltaTime;
    		material.mainTextureOffset = tmpOffset;
    	}
               
    }
}
