/*
 * Carries one registry change as four plain strings (the key, its value before and after, and an
 * action text), each exposed through a get/set property over a private field with no checks.
 */
using System;

namespace ScanEngine.Core
{
    public class cRegMonArgs
    {
        // Fields
        private string m_RegistryKey;
        /// <summary>
        /// Both values start as null and stay null until a caller assigns them; the class never
        /// fills or compares them itself.
        /// </summary>
        private string m_OldRegValue;
        private string m_NewRegValue;
        private string m_Action;

        // Properties
        public string RegistryKey
        {
            get
            {
                return this.m_RegistryKey;
            }
            set
            {
                this.m_RegistryKey = value;
            }
        }
        public string OldRegValue
        {
            get
            {
                return this.m_OldRegValue;
            }
            set
            {
                this.m_OldRegValue = value;
            }
        }
        public string NewRegValue
        {
            get
            {
                return this.m_NewRegValue;
            }
            set
            {
                this.m_NewRegValue = value;
            }
        }
        /// <summary>
        /// Action is free text, and no set of allowed values is enforced here.
        /// </summary>
        public string Action
        {
            get
            {
                return this.m_Action;
            }
            set
            {
                this.m_Action = value;
            }
        }
        // Constructors
        public cRegMonArgs()
        {

        }
    }
}
