/*
 * Attribute for properties and fields that stores masking options: a mask type name, whether
 * dictionary keys are masked too, and a separate mask type for keys. It only holds these values
 * and performs no masking itself.
 */
using System;

namespace xCore
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class SensitiveDataAttribute : Attribute
    {
        private string _MaskType;

        public string MaskType
        {
            get
            {
                return _MaskType;
            }
            set
            {
                _MaskType = value;
            }
        }

        private bool _MaskDictionaryKeys;

        public bool MaskDictionaryKeys
        {
            get
            {
                return _MaskDictionaryKeys;
            }
            set
            {
                _MaskDictionaryKeys = value;
            }
        }

        private string _MaskKeyType;

        public string MaskKeyType
        {
            get
            {
                return _MaskKeyType;
            }
            set
            {
                _MaskKeyType = value;
            }
        }

        /// <summary>
        /// Set once when the type is initialised. The current method at that point is the static
        /// initialiser, so its declaring type is SensitiveDataAttribute itself.
        /// </summary>
        private static Type _CachedType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;

        public static Type CachedType
        {
            get
            {
                return _CachedType;
            }
        }

        public SensitiveDataAttribute()
        {
            MaskDictionaryKeys = false;
        }

        /// <summary>
        /// MaskKeyType stays null in both constructors and can only be given as a named argument
        /// where the attribute is applied.
        /// </summary>
        public SensitiveDataAttribute(string maskType)
        {
            MaskDictionaryKeys = false;
            MaskType = maskType;
        }
    }
}
