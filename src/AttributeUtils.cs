using System;
using System.Linq;
using System.Reflection;

	/// <summary>
	///
	/// フレームワーク用アトリビュート処理クラス.
	///
	/// </summary>
	public static class AttributeUtils
	{
		#region "get attributes" Extensions

		/// <summary>
		/// 指定した型に指定したattributeがあるかを確認します.
		/// </summary>
		/// <returns><c>true</c> attributeが存在する場合、<c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		/// <param name="attributeType">Attribute type.</param>
		/// <param name="inherit">If set to <c>true</c> inherit true:親クラスの属性も含める <c>false</c> only self.</param>
		public static bool HasAttribute(this Type type, Type attributeType, bool inherit)
		{
			return type.GetCustomAttributes(attributeType, inherit).Any ();
		}

		/// <summary>
		/// 指定した型に指定したattributeがあるかを確認します.
			/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="inherit">If set to <c>true</c> inherit true:親クラスの属性も含める <c>false</c> only self.</param>
		/// <typeparam name="TAttribute">The 1st type parameter.</typeparam>
		public static bool HasAttribute<TAttribute>(this Type type, bool inherit) where TAttribute : Attribute
		{
			return HasAttribute (type, typeof(TAttribute), inherit);
		}

		/// <summary>
		/// 指定したタイプからattribute取得する
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="inherit">If set to <c>true</c> inherit true:親クラスの属性も含める <c>false</c> only self.</param>
		/// 
		public static TAttribute[] GetCustomAttributes<TAttribute>(this Type type, bool inherit) where TAttribute : Attribute
		{
			// The cast holds because the returned array's element type is the requested attribute
			// type; with no match it is empty, not null.
			return (TAttribute[])type.GetCustomAttributes (typeof(TAttribute), inherit);
		}
		
		/// <summary>
		/// 指定したメンバからattributeを取得する
		/// </summary>
		/// <param name="member">Member.</param>
		/// <param name="inherit">If set to <c>true</c> inherit.</param>
		/// <typeparam name="TAttribute">The 1st type parameter.</typeparam>
		public static TAttribute[] GetCustomAttributes<TAttribute>(this MemberInfo member, bool inherit) where TAttribute : Attribute
		{
			return (TAttribute[])member.GetCustomAttributes (typeof(TAttribute), inherit);
		}

		/// <summary>
		/// enumからattributeを取得する
		/// </summary>
		/// <returns>The custom attributes.</returns>
		/// <param name="enumValue">Enum value.</param>
		/// <typeparam name="TAttribute">The 1st type parameter.</typeparam>
		public static TAttribute[] GetCustomAttributes<TAttribute>(this System.Enum enumValue) where TAttribute : Attribute
		{
			// Looks up the enum field named by ToString. A value not defined in the enum, or a
			// combined flags value, yields a number or "A, B", GetMember finds nothing, and [0]
			// throws IndexOutOfRangeException.
			return GetCustomAttributes<TAttribute> (enumValue.GetType ().GetMember (enumValue.ToString ())[0], false);
		}

		#endregion

	}
