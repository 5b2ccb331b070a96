/*
 * Stateless helpers for a Unity game: 2D line and circle geometry, a textured strip mesh built
 * from a vertex list, pixel-to-UV conversion and an in-place list shuffle. LinearFunction2D turns
 * two points into slope-intercept form, which IntersectionPoint consumes, while AngleOnPoint and
 * PointOnAngle map between points and degree angles around a center. No method keeps state between
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Random = UnityEngine.Random;

namespace Com.LorraRel.HitGun{
    public static class Util {

        public static bool IntersectionPoint(LinearFunction2D fun1, LinearFunction2D fun2, ref Vector2 intersectionPoint){

            // Parallel or identical lines have no single crossing, so false is returned and the
            // ref point is left unchanged.
            if(fun1.slope == fun2.slope){return false;}


            // Solves m1*x + b1 = m2*x + b2 for x; for y = x and y = -x + 2 this gives x = 2/2 = 1,
            // then y = 1.
            float Q = (fun2.y_Intercept - fun1.y_Intercept)/(fun1.slope - fun2.slope);
            float P = (Q*fun1.slope) + fun1.y_Intercept;

            intersectionPoint.x = Q;
            intersectionPoint.y = P;

            return true;
        }

        public static float AngleOnPoint(Vector2 circleCenter, Vector2 angleOrigin, Vector2 circlePoint){

            circlePoint -= circleCenter;
            
            
            float svector = Vector2.SignedAngle(angleOrigin, circlePoint);


            // SignedAngle gives -180..180 from angleOrigin to the center-relative point; negatives
            // are lifted, so -90 becomes 270.
            if(svector < 0){svector += 360;}

            return svector % 360.0f;
        }

        public static Vector2 PointOnAngle(Vector2 circleCenter, float radius, float angle){
            // The angle runs from the +y axis toward +x, so 0 degrees gives (0, radius) and 90
            // gives (radius, 0), each offset by the center.
            angle *= Mathf.Deg2Rad;
            Vector2 resultPoint = Vector2.zero;
            resultPoint.y = (radius) * Mathf.Cos(angle);
            resultPoint.x = (radius) * Mathf.Sin(angle);

            resultPoint += circleCenter;
            return resultPoint;
        }

        /// <summary>
        /// Vertices alternate between two edges, even indices on one and odd on the other, so each
        /// vertex from index 2 closes one triangle and n vertices give n-2; four vertices yield
        /// (2,0,1) and (3,2,1).
        /// </summary>
        public static Mesh CreateCustomMesh(Vector3[] orderedVertices)
        {
            Mesh m = new Mesh();

            Vector3[] vertices = orderedVertices;
            Vector2[] uv = new Vector2[orderedVertices.Length];
            


            int[] triangles = new int[(orderedVertices.Length-2)*3];
            float distance1 = 0;
            float distance2 = 0;

            int counter = 0;

            for(int i = 0; i < vertices.Length;i ++){
                if(i%2 == 0 && i != 0){
                    distance1 += Vector3.Distance(vertices[i], vertices[i-2]);

                    triangles[counter] = i;
                    counter ++;
                    triangles[counter] = i-2;
                    counter++;
                    triangles[counter] = i-1;
                    counter++;

                }else if(i % 2 != 0 && i != 1){
                    distance2 += Vector3.Distance(vertices[i], vertices[i-2]);


                    triangles[counter] = i;
                    counter ++;
                    triangles[counter] = i-1;
                    counter++;
                    triangles[counter] = i-2;
                    counter++;
                }
            }


            
            float fixedPoint1 = 1;
            float fixedPoint2 = 1;

            // U counts down from 1 by the running distance along each edge, so texture length
            // follows world length; even vertices get v = 1 and odd vertices v = 0.
            for(int i = 0; i < vertices.Length;i ++){
                if(i%2 == 0 && i != 0){
                    uv[i-2] = new Vector2(fixedPoint1,1);
                    fixedPoint1 -= Vector3.Distance(vertices[i], vertices[i-2]);
                    uv[i] = new Vector2(fixedPoint1,1);

                }else if(i % 2 != 0 && i != 1){
                    uv[i-2] = new Vector2(fixedPoint2,0);
                    fixedPoint2 -= Vector3.Distance(vertices[i], vertices[i-2]);
                    uv[i] = new Vector2(fixedPoint2,0);
                }
            }




            m.vertices = vertices;
            m.triangles = triangles;
            m.uv = uv;
            m.RecalculateNormals();

            return m;
        }

        public static Vector2 ConvertPixelsToUVCoordinates(int x, int y, int textureWidth, int textureHeight)
        {
            // Pixel (64, 32) in a 128x128 texture maps to (0.5, 0.25).
            return new Vector2((float)x / textureWidth, (float)y / textureHeight);
        }

        static public void ShuffleList<T>(ref List<T> list)
        {
            System.Random rng = new System.Random();
            int count = list.Count;
            // Fisher-Yates: walking from the end, each position swaps with a random index at or
            // below it, itself included.
            for (int i = list.Count - 1; i > 0; --i)
            {
                int k =rng.Next(i + 1);

                T value = list[k];
                list[k] = list[i];
                list[i] = value;
            }
        }


    }
    
    public class LinearFunction2D{
        public float slope;
        public float y_Intercept;
        public LinearFunction2D(Vector2 point1, Vector2 point2){
            // For (0,1) and (2,5) the slope is 2 and the intercept 1 - 2*0 = 1.
            this.slope = (point2.y - point1.y)/(point2.x - point1.x);

            this.y_Intercept = point1.y - slope * point1.x;
            
        }
    }

    public enum HandType{
        Right,Left
    }


    public enum PurchaseMethod
    {
        Cash,
        Reward
    }



}
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Selection = 0,
        Success = 1,
        Warning = 2,
        Failure = 3,
        LightImpact = 4,
        MediumImpact = 5,
        HeavyImpact = 6
    }
}
