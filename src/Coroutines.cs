/*
 * Runs IEnumerable-based coroutines on a GameObject, moving one step per frame from Unity's
 * Update. Each component keeps a FIFO queue of pending coroutines and a stack of running
 * enumerators. When a coroutine yields an IEnumerable, that value is pushed as a nested coroutine
 * and runs to its end before the parent resumes. Any other yielded value becomes the component's
 * current output. The static helpers pick or add a component: Begin reuses any idle component so
 * separate coroutines run side by side, Append queues behind a component chosen by id, and
 * GetOutput reads that id's latest output.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Coroutines : MonoBehaviour {

    // Executing coroutine
    class Executing {
        /// <summary>
        /// The live enumerator that Tick advances; for nested coroutines this is the inner one.
        /// </summary>
        public IEnumerator mEnumerator;
        public string mName;
		
        public Executing(IEnumerator en, string name) {
            mEnumerator = en;
            mName = name;
        }
    }

    // Coroutine waiting in queue
    class Pending {
        /// <summary>
        /// Kept unstarted: GetEnumerator is called only when Next dequeues it, so its body begins
        /// when its turn comes.
        /// </summary>
        public IEnumerable mEnumerable;
        public string mName;
		
        public Pending(IEnumerable en, string name) {
            mEnumerable = en;
            mName = name;
        }
    }

    #region Public Functions
    /// <summary>
    /// Hands the coroutine to the first component whose stack and queue are both empty, where it
    /// starts at once. If all components are busy, a new one is added, and each component then
    /// steps its own coroutine every frame. Components added here keep mID 0.
    /// </summary>
    public static void Begin(GameObject go, IEnumerable co, string name) {
        Coroutines[] cors = go.GetComponents<Coroutines>();

        foreach (Coroutines cor in cors) {
            if (!cor.Busy()) {
                cor.PushCoroutine(co, name);
                return;
            }
        }
        go.AddComponent<Coroutines>().PushCoroutine(co, name);
        return;
    }

    /// <summary>
    /// A nonzero id queues behind the component tagged with that id, creating and tagging one if
    /// none exists. Id 0 queues on whichever component GetComponent returns first, whatever its
    /// mID.
    /// </summary>
    public static void Append(GameObject go, IEnumerable co, string name, int id = 0) {
        if (id != 0) {
            Coroutines[] cors = go.GetComponents<Coroutines>();
            
            foreach (Coroutines cor in cors) {
                if (cor.mID == id) {
                    cor.PushCoroutine(co, name);
                    return;
                }
            }
            Coroutines current = go.AddComponent<Coroutines>();
            current.mID = id;
            current.PushCoroutine(co, name);
        } else {
            Coroutines cor = go.GetComponent<Coroutines>();
            if (cor == null) {
                cor = go.AddComponent<Coroutines>();
            }
            cor.PushCoroutine(co, name);
        }
        return;
    }

    /// <summary>
    /// Returns the last non-IEnumerable value yielded on the first component whose mID matches. The
    /// result is null if no component matches or the value is not a T, because of the "as" cast.
    /// </summary>
    public static T GetOutput<T>(GameObject go, int id = 0) where T : class {
        Coroutines[] cors = go.GetComponents<Coroutines>();

        foreach (Coroutines cor in cors) {
            if (cor.mID == id) {
                return cor.mCurrentOutput as T;
            }
        }
        return null;
    }

    public static void Pause(GameObject go) {
        Coroutines cor = go.GetComponent<Coroutines>();
        if (cor != null) {
            cor.mPaused = true;
        }
    }

    public static void Resume(GameObject go) {
        Coroutines cor = go.GetComponent<Coroutines>();
        if (cor != null) {
            cor.mPaused = false;
        }
    }

    public static void Clear(GameObject go, bool deleteOutput = false) {
        Coroutines[] cors = go.GetComponents<Coroutines>();
        
        foreach (Coroutines cor in cors) {
            cor.Dump(deleteOutput);
        }
    }

    /// <summary>
    /// Runs Tick synchronously, so queued and nested coroutines advance within this call rather
    /// than over frames.
    /// </summary>
    public static void Finish(GameObject go) {
        Coroutines cor = go.GetComponent<Coroutines>();
        if (cor != null) {
            // A paused runner keeps its work for Resume: Tick does nothing while paused.
            while (!cor.mPaused && (cor.mExecuting.Count > 0 || cor.mQueue.Count > 0)) {
                cor.Tick();
            }
        }
    }

    /// <summary>
    /// Nested coroutines inherit their parent's name, so this gives the name passed to Begin or
    /// Append. It is empty when idle or when there is no component.
    /// </summary>
    public static string At(GameObject go) {
        Coroutines cor = go.GetComponent<Coroutines>();
        string name = string.Empty;

        if (cor != null) {
            if (cor.mExecuting.Count > 0) {
                name = cor.mExecuting.Peek().mName;
            }
        }
        return name;
    }

    public static bool Busy(GameObject go) {
        Coroutines[] cors = go.GetComponents<Coroutines>();

        foreach (Coroutines cor in cors) {
            // Looks at every component, whereas Pause, Resume, Finish and At use only the first.
            if (cor.mExecuting.Count > 0 || cor.mQueue.Count > 0) {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Private Functions
    void Update() {
        Tick();
    }

    /// <summary>
    /// Each call does one thing: one MoveNext on the top enumerator, one pop, or one dequeue.
    /// Example: a coroutine yields 5, then Wait(t), then ends. Tick 1 sets output 5. Tick 2 pushes
    /// Wait. Later Ticks step Wait until it ends and is popped. The next Tick resumes the parent,
    /// which finishes and is popped, and that same call starts the next queued coroutine.
    /// </summary>
    void Tick() {
        if (!mPaused) {
            IEnumerator en = null;

            if (mExecuting.Count > 0)
                en = mExecuting.Peek().mEnumerator;

            if (en != null) {
                if (en.MoveNext()) {
                    object res = en.Current;

                    // Nested coroutines are pushed on top of the current one.
                    if (res is IEnumerable) {
                        // The nested coroutine is only pushed here; its first step happens on the
                        // next Tick, and the IEnumerable itself never becomes output.
                        mExecuting.Push(new Executing((res as IEnumerable).GetEnumerator(), mExecuting.Peek().mName));
                    } else {
                        mCurrentOutput = res;
                    }
                } else {
                    // The parent below is not advanced in this call; it continues on the next
                    // Tick.
                    mExecuting.Pop();
                    if (mExecuting.Count == 0) {
                        Next();
                    }
                }
            } else {
                Next();
            }
        }
    }

    /// <summary>
    /// Starting and stepping at once means the coroutine's code up to its first yield runs inside
    /// the Begin or Append call.
    /// </summary>
    void PushCoroutine(IEnumerable co, string name) {
        mQueue.Enqueue(new Pending(co, name));
        if (mExecuting.Count == 0) { // If we're done with all coroutines but we're waiting on more
            if (mQueue.Count == 1) { // Ensure only 1 started, Next() shouldn't have been called otherwise
                Next();
                Tick(); // Start it
            }
        }
    }

    /// <summary>
    /// Drops the queue and the stack without running the rest of any enumerator.
    /// </summary>
    void Dump(bool deleteOutput) {
        mQueue.Clear();
        mExecuting.Clear();
        if (deleteOutput) {
            UnityEngine.Object obj = mCurrentOutput as UnityEngine.Object;
            // The implicit bool test on UnityEngine.Object is false for null and already-destroyed
            // objects, so only a live object is destroyed.
            if (obj) GameObject.DestroyImmediate(obj);
            mCurrentOutput = null;
        }
    }

    /// <summary>
    /// With an empty queue this does nothing and the runner stays idle.
    /// </summary>
    void Next() {
        if (mQueue.Count > 0) {
            Pending pen = mQueue.Dequeue();
            Executing ex = new Executing(pen.mEnumerable.GetEnumerator(), pen.mName);
            mExecuting.Push(ex);
        }
    }

    bool Busy() {
        return mExecuting.Count > 0 || mQueue.Count > 0;
    }
    #endregion
    #region Private Variables
    /// <summary>
    /// Read only by Tick and Finish; Pause and Resume set it on the first component.
    /// </summary>
    bool mPaused = false;
    Stack<Executing> mExecuting = new Stack<Executing>();
    Queue<Pending> mQueue = new Queue<Pending>();
    /// <summary>
    /// Set only by Append with a nonzero id; zero otherwise.
    /// </summary>
    int mID = 0;
    object mCurrentOutput = null;
    #endregion
}
