/*
 * Runs an endless round-trip check of the Dalnomex message-pack serializer. Once a second, Start
 * fills a TestClass with random values, packs it, unpacks the packed form and shows the unpacked
 * object's text in a debug box for five seconds. Comparing successive boxes shows whether the
 * enum, int and float fields survive the round trip.
 */
using System.Collections;
using TalsaRa;
using UnityEngine;

public class JalviviaNetworkTest : MonoBehaviour {

    public enum Test
    {
        NONE,
        test,
        Hello,
    }
    
    private IEnumerator Start()
    {
        while (true)
        {
            TestClass t = new TestClass();
            t.i = Random.Range(0, 1000);
            t.f = Random.value;
            var enums = System.Enum.GetValues(typeof(Test));
            // The integer Random.Range excludes its upper bound, so with the three Test members
            // the index is 0, 1 or 2 and any member, NONE included, can be picked.
            t.t = (Test)enums.GetValue(Random.Range(0, enums.Length));
			
            var pack = DalnomexMessagePackSerializer.Get<TestClass>();
            var packed = pack.PackSingleObject(t);
            var unpacked = pack.UnpackSingleObject(packed);
			
            DebugManager.DrawDebugMessageBox(unpacked.ToString(), 5.0f);
            yield return new WaitForSeconds(1.0f);
        }
    }

    private void Update()
    {
        
    }

    public class TestClass
    {
        public Test t { get; set; }
        public int i { get; set; }
        public float f { get; set; }
		

        public override string ToString()
        {
            // Prints every serialized field, so the debug box shows the values that came back out
            // of the unpack.
            return string.Format("[TestClass: t={0}, i={1}, f={2}]", t, i, f);
        }
    }
}
