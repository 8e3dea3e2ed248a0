/*
 * Keeps a stack of prebuilt instances for each type so objects can be reused instead of
 * constructed. initPreLoad must run first to start the loader threads. Each addObjectsToPool call
 * passes one type and count to those threads through shared static fields and blocks until every
 * thread signals completion, so registrations run one at a time. Once init marks the pool ready,
 * registration is ignored. getObject then pops from the type's stack, or builds a new instance
 * when the stack is empty or the type is unknown, and returnObject pushes instances back.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace Spoids
{
	struct ObjectPool
	{
		static Dictionary<Type, Stack<Object>> objectMap = new Dictionary<Type, Stack<object>>();
		
		static bool dynamicallyGrowing = false;
		static bool readyForUse = false;

		/// <summary>
		/// One loader thread per processor, capped at four.
		/// </summary>
		static int NUM_THREADS = Math.Min(4, Environment.ProcessorCount);
		static Thread[] loadingThreads;
		static AutoResetEvent[] loadingThreadWaitSignal;
		static AutoResetEvent[] loadingThreadStartSignal;
		static Stack<Object> sharedLoadingList;
		static Type sharedObjectType;
		static int sharedLoadingCapacity;

		static Stack<Object> particleStack = null;

		public static void addObjectsToPool(Type objectType, int sizeOfPoolForType)
		{
			if (readyForUse) { return; }

			Stack<Object> tempStack = new Stack<Object>(sizeOfPoolForType);

			// Dictionary.Add throws if the type is already registered.
			objectMap.Add(objectType, tempStack);

			// Written before the start signals are set, because the threads read these fields only
			// after waking.
			sharedObjectType = objectType;
			sharedLoadingList = tempStack;
			sharedLoadingCapacity = sizeOfPoolForType;

			for (int i = 0; i < NUM_THREADS; i++)
			{
				loadingThreadStartSignal[i].Set();
			}

			// Blocks until every thread has finished. Returning earlier would let the next call
			// overwrite the shared fields while threads still read them.
			for (int i = 0; i < NUM_THREADS; i++)
			{
				loadingThreadWaitSignal[i].WaitOne();
			}
		}

		public static void initPreLoad()
		{
			loadingThreads = new Thread[NUM_THREADS];
			loadingThreadWaitSignal = new AutoResetEvent[NUM_THREADS];
			loadingThreadStartSignal = new AutoResetEvent[NUM_THREADS];

			for (int i = 0; i < NUM_THREADS; i++)
			{
				loadingThreadStartSignal[i] = new AutoResetEvent(false);
				loadingThreadWaitSignal[i] = new AutoResetEvent(false);

				loadingThreads[i] = new Thread(loadObjectsThread);
				// Background threads do not keep the process alive; each loops forever waiting for
				// its start signal.
				loadingThreads[i].IsBackground = true;
				loadingThreads[i].Start(i);
			}
		}

		public static void init()
		{
			init(true);
		}

		/// <summary>
		/// Marks the pool ready, leaving the background loader threads parked; from here getObject
		/// pops pooled instances and returnObject keeps them.
		/// </summary>
		public static void init(bool allowedToGrow)
		{
			dynamicallyGrowing = allowedToGrow;

			// this is done in order to make adding/removing particles to the list (SLOW) be quicker because of not
			// having to look it up in the dictionary each time (which was slow too)
			objectMap.TryGetValue(typeof(Particle), out particleStack);

			// Set last; after this, addObjectsToPool returns immediately.
			readyForUse = true;
		}

		public static void loadObjectsThread(object threadID)
		{
			int tID = (int)threadID;

			Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;

			int capacity = 0;
			while (true)
			{
				loadingThreadStartSignal[tID].WaitOne();

				capacity = sharedLoadingCapacity;
				// Strided split of the work. With capacity 10 and four threads, thread 0 builds
				// indices 0, 4, 8, thread 1 builds 1, 5, 9, and threads 2 and 3 build two each.
				// Pushes take objectPoolLoadingLock because all threads share one stack.
				for (int i = tID; i < capacity; i+=NUM_THREADS)
				{
					object instance = Activator.CreateInstance(sharedObjectType);
					lock (ThreadLocks.objectPoolLoadingLock)
					{
						sharedLoadingList.Push(instance);
					}
				}
				loadingThreadWaitSignal[tID].Set();
			}
		}

		public static Object getObject(Type type)
		{
			Object obj = null;

			// Before init, nothing is pooled and every request constructs a new instance.
			if (!readyForUse)
			{
				obj = Activator.CreateInstance(type);
				return obj;
			}

			Stack<Object> stack;

			bool found = objectMap.TryGetValue(type, out stack);
			if (!found)
			{
				obj = Activator.CreateInstance(type);
				return obj;
			}

			int count;

			// The count check and the pop share one lock, so another thread cannot empty the stack
			// between them.
			lock (ThreadLocks.objectPoolLock)
			{
				count = stack.Count;

				if (count > 0)
				{
					obj = stack.Pop();
				}
				else
				{
					obj = Activator.CreateInstance(type);
				}
			}

			return obj;
		}

		public static void returnObject(Object b)
		{
			Type type = b.GetType();

			// Before init, returned objects are simply dropped.
			if (!readyForUse)
			{
				return;
			}
			
			Stack<Object> stack;

			bool found = objectMap.TryGetValue(type, out stack);

			if (!found)
			{
				// An unregistered type is dropped unless growth is allowed; if it is, the type
				// gets a new stack.
				if (!dynamicallyGrowing)
				{
					return;
				}
				else
				{
					//If we can dynamically grow, lets insert the type and give it an empty stack.
					stack = new Stack<Object>(100);
					objectMap.Add(type, stack);
				}
			}

			lock (ThreadLocks.objectPoolLock)
			{
				stack.Push(b);
			}
		}

		public static int getNumParticlesUsed()
		{
			// Counts in-use particles as a fixed 2500 minus those still on the stack; for example,
			// 400 left gives 2100 used.
			if (!readyForUse) { return 0; }

			int numUsed = 0;
			int numLeft;
			int capacity;

			lock (ThreadLocks.objectPoolLock)
			{
				numLeft = particleStack.Count;
				capacity = 2500;
				numUsed = capacity - numLeft;
			}

			return numUsed;
		}
	}
}
