/*
 * Abstract, serializable base holding what every row type shares: identifiers, selection and skip
 * flags, the success/error outcome, one error message and a warnings list created on demand.
 * Subclasses supply only GetEntityType. Change notification goes through OnPropertyChanged and is
 * gated by enableEvents, which starts false and is switched with turnOnEvents and turnOffEvents.
 * None of the shown setters raise it. Clone returns a shallow copy.
 */
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Dalteren.Mapping
{
    [Serializable]
    public abstract class PRIVERIOEntity : ICloneable
    {
        public abstract EntityType GetEntityType();
        string mNumber;

        public string Number
        {
            get { return mNumber; }
            set
            {
                mNumber = value;
            }
        }

        string mName;

        public string Name
        {
            get { return mName; }
            set
            {
                // Runs of whitespace collapse to one space without trimming, so "  Main\t\nWidget"
                // becomes " Main Widget". Null passes through untouched.
                mName = value == null ? value : Regex.Replace(value, @"\s+", " ");
            }
        }

        bool mSelected = false;

        public bool Selected
        {
            get { return mSelected; }
            set { mSelected = value; }
        }
        bool mSkip = false;

        public bool Skip
        {
            get { return mSkip; }
            set { mSkip = value; }
        }
        bool mSuccess = false;

        public bool Success
        {
            get { return mSuccess; }
            set { mSuccess = value; }
        }

        bool mError = false;

        public bool Error
        {
            get { return mError; }
            set { mError = value; }
        }

        ErrorMessage mErrorMessage;

        public ErrorMessage ErrorMessage
        {
            get { return mErrorMessage; }
            set { mErrorMessage = value; }
        }

        /// <summary>
        /// SNo reads and writes this private field, which subclasses cannot reach.
        /// </summary>
        string mSerialNumber;

        public string SNo
        {
            get { return mSerialNumber; }
            set { mSerialNumber = value; }
        }

        /// <summary>
        /// Being protected, handlers can be attached only from within this class or a subclass.
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged;

        public string RowNumber { get; set; }

        public string Id { get; set; }

        public string SourceId { get; set; }

        public string CreatedDate { get; set; }

        public string ModifiedDate { get; set; }

        public List<ErrorMessage> Warnings { get; set; }
      
        /// <summary>
        /// Only Success is consulted: the Error flag is ignored, so a row with both flags false
        /// still reports "Error".
        /// </summary>
        public string SuccessOrError
        {
            get
            {
                return Success?"Success":"Error";
            }
        }

        /// <summary>
        /// Both checks must hold. While events are off, subscribers get nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (this.enableEvents && this.PropertyChanged != null)
                this.PropertyChanged(this, args);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.enableEvents)
                this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        public void turnOnEvents()
        {
            this.enableEvents = true;
        }

        public void turnOffEvents()
        {
            this.enableEvents = false;
        }

        protected bool enableEvents;

        /// <summary>
        /// This is a shallow copy: ErrorMessage, the Warnings list and the event handlers are
        /// shared with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public void AddWarning(ErrorMessage errorMessage)
        {
            // The list is created on the first warning, so Warnings stays null until then. On a
            // clone it may be a list shared with the original.
            Warnings = Warnings ?? new List<ErrorMessage>();
            Warnings.Add(errorMessage);
        }

        protected PRIVERIOEntity()
        {
            enableEvents = false;
        }
    }
}
