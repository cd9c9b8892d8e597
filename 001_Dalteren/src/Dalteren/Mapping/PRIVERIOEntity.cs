/*
 * An abstract base for mapped entities that holds identity, name, selection flags and processing
 * outcome, including a lazily created warning list. Change notifications stay silent until
 * turnOnEvents is called, and subclasses supply only GetEntityType.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Dalteren.PRIVERIO;
using System.Windows;
using System.Text.RegularExpressions;

namespace Dalteren.Mapping
{
    [Serializable]
    public abstract class PRIVERIOEntity : ICloneable
    {
        private string m_name;
        public string Number { get; set; }
         public string Name
        {
            get
            {
                string name = m_name;
                return name;
            }
            set
            {
                // Null is stored as null. Otherwise any "(" followed only by capital S letters and
                // then ")" is removed, so "Acme (SS)" and "Acme ()" become "Acme ", while "Acme
                // (Ltd)" is kept.
                m_name = value == null ? value : Regex.Replace(value, @"\((S*?)\)", "");
            }
        }
        public bool Selected { get; set; }
        public bool Skip { get; set; }
        public bool Success { get; set; }
        public bool Error { get; set; }
        public ErrorMessage ErrorMessage { get; set; }
        public string SNo { get; set; }
        protected bool enableEvents = false;
        protected event PropertyChangedEventHandler PropertyChanged;
        public string RowNumber { get; set; }
        public string Id { get; set; }
        public string SourceId { get; set; }
        public string CreatedDate { get; set; }
        public string ModifiedDate { get; set; }
        public List<ErrorMessage> Warnings { get; set; }
        /// <summary>
        /// This yields "Error" whenever Success is false, whatever the Error flag holds.
        /// </summary>
        public string SuccessOrError { get { return Success ? "Success" : "Error"; } }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (enableEvents)
                PropertyChanged?.Invoke(this, args);
        }
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // This repeats the check in the args overload, so both routes stay silent while events
            // are off.
            if (this.enableEvents)
                OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
        public void turnOnEvents()
        {
            enableEvents = true;
        }

        public void turnOffEvents()
        {
            enableEvents = false;
        }
        /// <summary>
        /// This is a shallow copy, so once Warnings exists, a warning added to a clone also appears
        /// in the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        public void AddWarning(ErrorMessage errorMessage)
        {
            Warnings = Warnings ?? new List<ErrorMessage>();
            Warnings.Add(errorMessage);
        }
        public abstract EntityType GetEntityType();
    }
}
