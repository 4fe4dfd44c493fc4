using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Records the objects whose collision with this one began.
    public class PhysicsContactRecorder : MonoBehaviour
    {
        public List<GameObject> entered = new List<GameObject>();

        void OnCollisionEnter(Collision collision)
        {
            entered.Add(collision.gameObject);
        }
    }

    public class PhysicsTests
    {
        private static void FreshEngine()
        {
            string folder = Path.Combine(Path.GetTempPath(), "physics_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Engine.Reset(folder);
        }

        private static GameObject Box(string name, Vector3 position, Vector3 size)
        {
            GameObject go = new GameObject(name);
            go.transform.position = position;
            go.AddComponent<BoxCollider>().size = size;
            return go;
        }

        [Fact]
        public void MarblesDroppedIntoAJarComeToRestTouching()
        {
            FreshEngine();
            Box("floor", new Vector3(0, 0, 0), new Vector3(12, 1, 4));
            Box("left", new Vector3(-6, 10, 0), new Vector3(1, 20, 4));
            Box("right", new Vector3(6, 10, 0), new Vector3(1, 20, 4));
            List<GameObject> marbles = new List<GameObject>();
            for (int i = 0; i < 8; i++)
            {
                GameObject marble = new GameObject("marble " + i);
                marble.transform.position = new Vector3(-3.5f + i % 4 * 2.3f + i * 0.1f, 4 + i * 2.5f, 0);
                marble.AddComponent<SphereCollider>().radius = 1;
                marble.AddComponent<Rigidbody>();
                marble.AddComponent<PhysicsContactRecorder>();
                marbles.Add(marble);
            }

            Engine.RunSeconds(1);
            Assert.True(marbles[7].transform.position.y < 20, "the top marble falls");

            Engine.RunSeconds(7);
            bool stacked = false;
            int touchingPairs = 0;
            foreach (GameObject marble in marbles)
            {
                Vector3 p = marble.transform.position;
                Assert.True(marble.GetComponent<Rigidbody>().velocity.magnitude < 0.05f, marble.name + " rests");
                Assert.True(p.y >= 1.45f && p.x > -5.55f && p.x < 5.55f, marble.name + " is in the jar at " + p);
                stacked |= p.y > 2.5f;
                foreach (GameObject other in marbles)
                {
                    if (other == marble || (other.transform.position - p).magnitude > 2.05f)
                        continue;
                    Assert.Contains(other, marble.GetComponent<PhysicsContactRecorder>().entered);
                    touchingPairs++;
                }
            }
            Assert.True(stacked, "some marbles rest on others");
            Assert.True(touchingPairs > 0, "resting marbles touch");
        }

        [Fact]
        public void RayHitsTheMiddleOfABoxOnItsLayerOnly()
        {
            FreshEngine();
            GameObject box = Box("panel", new Vector3(3, 2, 0), new Vector3(2, 1, 1));
            box.transform.localScale = new Vector3(2, 2, 2);
            box.layer = 8;
            Box("behind", new Vector3(3, 2, 5), Vector3.one);
            Ray ray = new Ray(new Vector3(3, 2, -10), Vector3.forward);

            RaycastHit[] hits = Physics.RaycastAll(ray, float.MaxValue, 1 << 8);
            Assert.Single(hits);
            Assert.Same(box, hits[0].collider.gameObject);
            Assert.Equal(9f, hits[0].distance, 3);
            Assert.Equal(0.5f, hits[0].textureCoord.x, 3);
            Assert.Equal(0.5f, hits[0].textureCoord.y, 3);

            RaycastHit[] others = Physics.RaycastAll(ray, float.MaxValue, ~(1 << 8));
            Assert.Single(others);
            Assert.Equal("behind", others[0].collider.gameObject.name);
            RaycastHit hit;
            Assert.True(Physics.Raycast(ray.origin, ray.direction, out hit, 100, 1 << 0));
            Assert.Equal("behind", hit.collider.gameObject.name);
            Assert.False(Physics.Raycast(ray.origin, ray.direction, out hit, 10, 1 << 0));
            Assert.True(Physics.Raycast(ray, out hit));
            Assert.Same(box, hit.collider.gameObject);
        }
    }
}
