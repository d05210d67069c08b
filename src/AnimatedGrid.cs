using UnityEngine;
using Gamelogic.Grids;

//!			
				// <tag>type:example</tag> 
				// <summary>
				// The base grid class for animated grid examples
				// </summary>
				[ExecuteInEditMode]
				public class AnimatedGrid : GridBehaviour<PointyHexPoint>
				{
						//! <inheritdoc/>
						public void Update()
						{
								// ExecuteInEditMode makes this run in the editor too, so cells are
								// repositioned every frame there.
								Animate();
						}
						
						//!
						// <summary>
						// This function actually moves the elements into position. It is a separate function to make it
						// easier for derived classes to customize the animation.
						// </summary>
						public void Animate()
						{
								// Positions are read fresh from Map, so a time-based map moves
								// cells with no extra state.
								foreach (var p in Grid)
								{
										Grid[p].transform.localPosition = Map[p];
								}
						}
				}
