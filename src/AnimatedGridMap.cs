/*
 * Builds a pointy-hex map whose positions are rotated, swayed sideways and rescaled over time,
 * then clipped to the example screen rectangle. Any other point type gets null.
 */
using UnityEngine;
using Gamelogic.Grids;

//!			
				// <tag>type:example</tag> 
				// <summary>
				// An animated map.
				// </summary>
				[ExecuteInEditMode]
				public class AnimatedGridMap : CustomMapBuilder
				{
						public override WindowedMap<TPoint> CreateWindowedMap<TPoint>()
						{
								if (typeof(TPoint) == typeof(PointyHexPoint))
								{		
										// Each Animate call takes a change of position x at time t
										// and the function that undoes it. The sway is
										// 75·sin(t/5). The scale factor 1.5+0.5·sin(7t) stays
										// between 1 and 2, so the inverse never divides by zero.
										var grid = new PointyHexMap(new Vector2(69f,80f))
												.Animate((x,t) => x.Rotate(45+0*t),(x,t) => x.Rotate(-45+0*t))
												.Animate((x,t) => x + new Vector2(75f*Mathf.Sin(t/5),0),(x,t) => x - new Vector2(75f*Mathf.Sin(t/5),0))
												.Animate((x, t) => x*(1.5f + 0.5f*Mathf.Sin(t*7)), (x, t) => x/(1.5f + 0.5f*Mathf.Sin(t*7)))
												.WithWindow(ExampleUtils.ScreenRect);
										
										return grid as WindowedMap<TPoint>;				
								}
								
								return null;
						}
				}
