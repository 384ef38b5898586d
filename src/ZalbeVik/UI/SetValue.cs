/*
 * Uses reflection to write one chosen value of the source rectangle into a named member of another
 * component on the same object. Start resolves the type name across the loaded assemblies, then
 * looks in turn for a property, a field or a one-argument method whose type matches the value.
 * That type is Vector2 for points and sizes and float for edges and lengths. UIHandler retries
 * resolution while anything is still unresolved, then sets the member or calls the method.
 */
using System;
using UnityEngine;
using System.Reflection;

namespace ZalbeVik.UI
{
	[ExecuteInEditMode]
	public class SetValue : RectangleDependend 
	{
		/// <summary>
		/// The type name as Assembly.GetType expects it, including any namespace.
		/// </summary>
		public string component;
		public string member;

		[Tooltip("Select what propertie of the soruce rectangle will be seted in target")]
		public RectangleValueType value;

		private Component _component;
		private MemberInfo _member;
		/// <summary>
		/// The assembly list is taken once, when the class is first used, so assemblies loaded
		/// afterwards are not searched.
		/// </summary>
		private static Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

		void Start()
		{
			// Both are cleared first, so a failed lookup leaves them null and UIHandler tries
			// again.
			_member = null;
			_component = null;
			Type componentType = FindType(component);
			if (componentType == null)
				return;
			_component = this.GetComponent(componentType);
			PropertyInfo property = componentType.GetProperty(member);
			// The types must match exactly. For example, a float property cannot accept a Vector2
			// value.
			if (property != null && property.PropertyType == GetTypeOf(value))
			{
				_member = property;
				return;
			}

			FieldInfo field = componentType.GetField(member);
			if (field != null && field.FieldType == GetTypeOf(value))
			{
				_member = field;
				return;
			}

			// A method qualifies when it takes exactly one parameter of the value's type. Its
			// return value is ignored.
			MethodInfo method = componentType.GetMethod(member, new [] {GetTypeOf(value)});
			if (method != null)
			{
				_member = method;
				return;
			}

		}

		protected override void UIHandler() 
		{
			// Resolution is tried again on each call until it succeeds, so a wrong name costs a
			// lookup on every UI change.
			if (_member == null || _component == null)
				Start();

			if (_member == null || _component == null)
				return;

			switch (_member.MemberType)
			{
				case MemberTypes.Field		: 
				((FieldInfo)_member)		.SetValue(_component, GetTypeValueFrom(this.source.Rectangle, value));
				break;

				case MemberTypes.Method		: 
				((MethodInfo)_member)		.Invoke(_component, new object[] { GetTypeValueFrom(this.source.Rectangle, value) });
				break;

				case MemberTypes.Property	: 
				((PropertyInfo)_member)		.SetValue(_component, GetTypeValueFrom(this.source.Rectangle, value), null);
				break;

				default: break;
			}
		}

		public static object GetTypeValueFrom(Rect rect, RectangleValueType value)
		{
			switch (value)
			{
				// Top maps to yMin and Bottom to yMax. For example, the rect (0, 0, 4, 2) gives
				// TopRight (4, 0) and BottomLeft (0, 2).
				case RectangleValueType.TopLeft		: return new Vector2(rect.xMin, rect.yMin);
				case RectangleValueType.TopCenter	: return new Vector2(rect.center.x, rect.yMin);
				case RectangleValueType.TopRight	: return new Vector2(rect.xMax, rect.yMin);

				case RectangleValueType.CenterLeft	: return new Vector2(rect.xMin, rect.center.y);
				case RectangleValueType.CenterRight	: return new Vector2(rect.xMax, rect.center.y);

				case RectangleValueType.BottomLeft	: return new Vector2(rect.xMin, rect.yMax);
				case RectangleValueType.BottomCenter: return new Vector2(rect.center.x, rect.yMax);
				case RectangleValueType.BottomRight	: return new Vector2(rect.xMax, rect.yMax);

				case RectangleValueType.CenterVector: return rect.center;
				case RectangleValueType.Top				: return rect.yMin;
				case RectangleValueType.Bottom		: return rect.yMax;
				case RectangleValueType.Left			: return rect.xMin;
				case RectangleValueType.Right			: return rect.xMax;

				case RectangleValueType.SizeVector: return rect.size;
				case RectangleValueType.Width: return rect.width;
				case RectangleValueType.Height: return rect.height;
			}

			return null;
		}

		public static Type GetTypeOf(RectangleValueType value)
		{
			// The value type is found by evaluating against an empty rect. The boxed result
			// reports either Vector2 or Single.
			object temp = GetTypeValueFrom(new Rect(), value);
			if (temp == null)
				return null;

			return temp.GetType();
		}

		public static Type FindType(string typeName)
		{
			Type returnType = null;
			// Assembly.GetType throws on an empty or null name; no type is found then.
			if (string.IsNullOrEmpty(typeName))
				return null;
			// The first assembly that contains the name wins, in the order the AppDomain listed
			// them.
			foreach (var assembly in assemblies)
			{
				returnType = assembly.GetType(typeName);
				if (returnType != null)
					break;
			}

			return returnType;
		}
	}
}
