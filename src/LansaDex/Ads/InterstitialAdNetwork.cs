/*
 * Base for interstitial ad providers: it holds each network's state flags and settings, lets
 * subclasses report outcomes through three internal events, and orders networks by Priority.
 * Subclasses call base.Initialize to store id, priority, child targeting and test mode, then set
 * IsReady, IsLoading and IsInitialized themselves. Every event is raised with the given sender and
 * null event data.
 */
using UnityEngine;
using System;

namespace LansaDex.Ads
{
	public abstract class InterstitialAdNetwork : IComparable<InterstitialAdNetwork>, IComparable
	{
	    /************************
        * PUBLIC API PROPERTIES *
        ************************/
        #region Public API Properties

        public bool IsInitialized { get; protected set; }
        /// <summary>
        /// Publicly settable, unlike the other properties, so priority can change after Initialize;
        /// DummyAdNetwork overwrites it right after the base call.
        /// </summary>
        public int Priority { get; set; }
        public int Id { get; protected set; }
        public bool IsReady { get; protected set; }
        public bool IsLoading { get; protected set; }
        public virtual bool IsChildTargeted { get; protected set; }
        public virtual bool IsInTestMode { get; protected set; }
        #endregion //Public API Properties

        #region Events

        internal event InterstitialLoadFailHandler  OnLoadFail;
        internal event InterstitialFinishedHandler  OnFinished;
        internal event InterstitialSkippedHandler   OnSkipped;

        #endregion

        /**************
        * PUBLIC API *
        **************/
        #region Public API

        public abstract void ShowAd();
		public abstract void LoadNewAd();
		
		public InterstitialAdNetwork()
		{
            IsLoading = false;
            IsReady = false;
            IsInitialized = false;
		}

        /// <summary>
        /// A null argument casts to null and reaches the ArgumentException; an object of another
        /// type fails earlier, at the cast, with InvalidCastException.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            InterstitialAdNetwork network = (InterstitialAdNetwork)obj;
            if (network == null)
                throw new ArgumentException("Attempt to compare to a non-InterstitialAdNetwork.");

            return this.CompareTo(network);
        }

        /// <summary>
        /// Does not set IsInitialized itself, so this check only stops repeat calls once a subclass
        /// has set the flag.
        /// </summary>
        public virtual void Initialize(int id, int priority, bool isChildTargeted, bool useTestMode)
        {
            if(IsInitialized)
                return;

            Id = id;
            Priority = priority;
            IsChildTargeted = isChildTargeted;
            IsInTestMode = useTestMode;
        }
		
		#endregion //Public API

        /******************************
         * INTERNAL EVENT TRIGGERNING *
         ******************************/
        #region Private Method FireEvent
        protected void RaiseLoadFail(object sender)
        {
            // Subscribers receive null as the event arguments, so they can rely only on the
            // sender.
            if(OnLoadFail != null) OnLoadFail(sender, null);
        }

        protected void RaiseFinished(object sender)
        {
            if(OnFinished != null) OnFinished(sender, null);
        }

        protected void RaiseSkipped(object sender)
        {
            if(OnSkipped != null) OnSkipped(sender, null);
        }

        #endregion //Private Method FireEvent


        /************************
         * INTERNAL COMPARISONS *
         ************************/
        #region Magnitude Comparison Operators

        public int CompareTo(InterstitialAdNetwork other)
        {
            // Orders ascending by Priority: a network with priority 1 compares below one with 5. A
            // null other throws when its Priority is read.
            return Priority.CompareTo(other.Priority);
        }

        #endregion //Magnitude Comparison Operators
	}
}
