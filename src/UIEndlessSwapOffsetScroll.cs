/*
 * Extends the endless scroll so each child's sprite vertex offsets and x position blend between
 * values captured per row. Awake records, for each starting row, its y, x and four vertex offsets.
 * Move runs the base movement first. For each child it then takes the first row j, counting from
 * 1, that the child sits above. It lerps from row j toward row j-1 by the fraction of rowSpacing
 * travelled past row j.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEndlessSwapOffsetScroll : UIEndlessSwapScroll
{
    private List<UISprite> mSprites = new List<UISprite>();
    float[] yPos;
    float[] xPos;
    Vector2[,] vertsOffset;
    Vector3 tempPos;
    private const int VERTS_COUNT = 4;

    public override void Awake()
    {
        base.Awake();
        
        // Sized from childCount and filled from mChildren, so base.Awake must run first.
        yPos = new float[childCount];
        xPos = new float[childCount];
        vertsOffset = new Vector2[childCount, VERTS_COUNT];

        for (int i = 0; i < childCount; i++)
        {
            UISprite sprite = mChildren[i].GetComponent<UISprite>();
            mSprites.Add(sprite);
            // Includes the scroll's own local y so stored rows compare with childY as computed in
            // Move.
            yPos[i] = mChildren[i].localPosition.y+transform.localPosition.y;
            xPos[i] = mChildren[i].localPosition.x;         
            for (int j=0; j<VERTS_COUNT; j++)
            {
                vertsOffset[i, j] = sprite.vertsOffset[j];
            }
        }
    }    

	public override void Move()
	{
        base.Move();

        float rowFraction, childY;
        for (int i=0; i< childCount; i++)
        {
            childY = mChildren[i].localPosition.y + transform.localPosition.y;
            for(int j = 1; j < childCount; j++)
            {
                if (childY > yPos[j])
                {                   
                    // rowFraction is the fraction of a row moved past row j: with rowSpacing 100, 30 above
                    // gives 0.3.
                    rowFraction = (childY - yPos[j]) / rowSpacing;
                    for (int m = 0; m < VERTS_COUNT; m++)
                    {
                        // Corners whose offset is equal in both rows are left untouched.
                        if (vertsOffset[j, m]!= vertsOffset[j - 1, m])
                         mSprites[i].SetVertexOffset(m, Vector2.Lerp(vertsOffset[j, m], vertsOffset[j - 1, m], rowFraction));                       
                    }
                    if (xPos[j-1] != xPos[j])
                    { 
                        // Example: xPos[j-1] 20, xPos[j] 0, rowFraction 0.3 gives x 6. The child's
                        // y is kept and z is 0, since tempPos.z is never assigned.
                        tempPos.x = rowFraction * (xPos[j-1] - xPos[j]) + xPos[j];
                        tempPos.y = mChildren[i].localPosition.y;
                        mChildren[i].localPosition = tempPos;
                    }
                    // Only the first matching row is applied; a child above no row j of 1 or more
                    // is left unchanged.
                    break;
                }
            }
        }
    }
}
