/*
 * Base for serializable entities that logs which property names changed and raises
 * PropertyChanged. Derived setters call OnPropertyChanged. Each name enters ChangedProperty once
 * while EnablePropertyChangedLog is true, and subscribers are notified either way.
 */
using System.ComponentModel;

namespace EVDANO.DAC.EntityCore
{
    [System.Serializable]
    public abstract class BaseEntity
    {
        /// <summary>
        /// enable log changed property name
        /// </summary>
        [System.NonSerialized]
        public bool EnablePropertyChangedLog = true;
    
        /// <summary>
        /// changed property name log
        /// </summary>
        [field: System.NonSerialized]
        public System.Collections.Generic.List<string> ChangedProperty { get; set; }
    
        public BaseEntity()
        {
            // Created here so OnPropertyChanged can query the list.
            this.ChangedProperty = new System.Collections.Generic.List<string>();
        }
    
        #region PropertyChanged
    
        [field: System.NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    
        protected void OnPropertyChanged(string propertyName)
        {
            // The unlocked check skips locking for names already logged, and the check repeated
            // under the lock keeps a racing thread from adding a name twice.
            if (this.EnablePropertyChangedLog && !this.ChangedProperty.Contains(propertyName))
            {
                lock (this)
                {
                    if (!this.ChangedProperty.Contains(propertyName))
                    {
                        this.ChangedProperty.Add(propertyName);
                    }
                }
            }
    
            if (this.PropertyChanged != null)
            {
                //\u542F\u52A8\u5C5E\u6027\u53D8\u66F4\u4E8B\u4EF6
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                this.PropertyChanged.Invoke(this, e);
            }
        }
    
        #endregion
    }
}
