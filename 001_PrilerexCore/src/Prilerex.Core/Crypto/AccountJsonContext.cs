/*
 * Builds System.Text.Json serialization metadata and direct JSON writers for account-related
 * types, so they can be written and read without reflection-based discovery of their members. Each
 * public JsonTypeInfo property asks Options.GetTypeInfo for its type once and caches the result in
 * a backing field. The Create_ methods build object or array metadata unless the options supply a
 * runtime custom converter, and in both cases mark this context as the originating resolver.
 * Serialize handlers write JSON directly with the PropName_ names, and the array handler passes
 * each element to the element handler. The constructor-parameter arrays map JSON member names to
 * constructor argument positions for reading.
 */
#nullable disable
#pragma warning disable CS0219 // Variable is assigned but its value is never used
#pragma warning disable CS0162 // Unreachable code detected
#pragma warning disable CS8602 // Dereference of a possibly null reference.
#pragma warning disable CS8604 // Possible null reference argument.
namespace Prilerex.Core
{
    using global::System;
    using global::System.Buffers;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Converters;
    using global::System.Text.Json.Serialization.Metadata;
    using global::Prilerex.Core;

    public partial class AccountJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
        /// <summary>
        /// Writes an AccountDevice as one JSON object holding six members in a fixed order. The
        /// Guid and DateTimeOffset values go through the matching Utf8JsonWriter.WriteString
        /// overloads, so they come out as JSON strings rather than numbers or nested objects.
        /// </summary>
        private void AccountDeviceSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Prilerex.Core.AccountDevice value)
        {
            // A null device becomes a JSON null literal, not an empty object, so a null slot
            // inside an array still produces a valid array entry.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            // Members are written in the order of the calls below. Moving a call changes only
            // where the member appears in the output, because readers match members by name.
            writer.WriteStartObject();
            writer.WriteString(PropName_deviceId, value.DeviceId);
            writer.WriteString(PropName_name, value.Name);
            writer.WriteString(PropName_platform, value.Platform);
            writer.WriteString(PropName_state, value.State);
            writer.WriteString(PropName_registeredAt, value.RegisteredAt);
            writer.WriteString(PropName_lastSeenAt, value.LastSeenAt);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Gives the reader the six constructor parameters of AccountDevice. Each incoming JSON
        /// member is matched to a Name here, and its value is passed at that Position. None of them
        /// declares a default value or accepts null.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] AccountDeviceCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                // Position 0 is the first constructor argument. Every Position in this array must
                // match the real constructor's parameter order, or values land in the wrong
                // arguments or fail to convert.
                Name = "DeviceId",
                ParameterType = typeof(global::System.Guid),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false,
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                Name = "Name",
                ParameterType = typeof(string),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false,
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                Name = "Platform",
                ParameterType = typeof(string),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false,
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                Name = "State",
                ParameterType = typeof(string),
                Position = 3,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false,
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                // RegisteredAt and LastSeenAt, at positions 4 and 5, are DateTimeOffset values,
                // which matches the serialize handler writing them with the DateTimeOffset
                // overload.
                Name = "RegisteredAt",
                ParameterType = typeof(global::System.DateTimeOffset),
                Position = 4,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false,
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                Name = "LastSeenAt",
                ParameterType = typeof(global::System.DateTimeOffset),
                Position = 5,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false,
            },
        };

        /// <summary>
        /// The <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo"/> for <see cref="global::Prilerex.Core.AccountDevice[]"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Prilerex.Core.AccountDevice[]> AccountDeviceArray
        {
            // The first read fetches and casts the metadata, and later reads return the cached
            // field. If Options.GetTypeInfo returns metadata for a different type, the cast throws
            // InvalidCastException.
            get => _AccountDeviceArray ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Prilerex.Core.AccountDevice[]>)Options.GetTypeInfo(typeof(global::Prilerex.Core.AccountDevice[]));
        }

        /// <summary>
        /// Builds metadata for AccountDevice[]. Writing uses the handler below, and reading goes
        /// through the array support in JsonMetadataServices.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Prilerex.Core.AccountDevice[]> Create_AccountDeviceArray(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If the options hold a converter that applies to this type at run time, that
            // converter's metadata wins and the array handler here is never attached.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Prilerex.Core.AccountDevice[]>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Prilerex.Core.AccountDevice[]> jsonTypeInfo))
            {
                var collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::Prilerex.Core.AccountDevice[]>
                {
                    // No parameterless creator is given, because the array is built by the array
                    // metadata itself.
                    ObjectCreator = null,
                    SerializeHandler = AccountDeviceArraySerializeHandler
                };

                // The element type is given as AccountDevice, so element metadata for reading is
                // resolved through the same options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateArrayInfo<global::Prilerex.Core.AccountDevice>(options, collectionInfo);
                // A null NumberHandling leaves number handling to the options rather than
                // overriding it for this type.
                jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
            }
            // This line runs on both branches, so metadata from a custom converter is also tagged
            // as coming from this context.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes an AccountDevice array as a JSON array. A null array becomes JSON null, while an
        /// empty array becomes [].
        /// </summary>
        private void AccountDeviceArraySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Prilerex.Core.AccountDevice[] value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            // For a two-element array this writes "[", then two objects from
            // AccountDeviceSerializeHandler, then "]".
            for (int i = 0; i < value.Length; i++)
            {
                // The element handler is called directly instead of looking up element metadata,
                // so every element gets the fixed six-member layout. A null element is written as
                // null.
                AccountDeviceSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// The <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo"/> for <see cref="global::Prilerex.Core.AccountEmailVerificationConfirm"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Prilerex.Core.AccountEmailVerificationConfirm> AccountEmailVerificationConfirm
        {
            get => _AccountEmailVerificationConfirm ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Prilerex.Core.AccountEmailVerificationConfirm>)Options.GetTypeInfo(typeof(global::Prilerex.Core.AccountEmailVerificationConfirm));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Prilerex.Core.AccountEmailVerificationConfirm> Create_AccountEmailVerificationConfirm(global::System.Text.Json.JsonSerializerOptions options)
        {
            // As with the array, a runtime custom converter replaces the object metadata built
            // below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Prilerex.Core.AccountEmailVerificationConfirm>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Prilerex.Core.AccountEmailVerificationConfirm> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Prilerex.Core.AccountEmailVerificationConfirm>
                {
                    // No parameterless creator is given, so every read goes through the
                    // parameterized creator. The creator builds the object with an initializer,
                    // because the only member, Code, can be set only during initialization.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Prilerex.Core.AccountEmailVerificationConfirm
                    {
                        // args[0] is the value matched to the Code entry at Position 0 in
                        // AccountEmailVerificationConfirmCtorParamInit. Casting a non-string value
                        // here throws InvalidCastException.
                        Code = (string)args[0],
                    },
                    PropertyMetadataInitializer = _ => AccountEmailVerificationConfirmPropInit(options),
                    ConstructorParameterMetadataInitializer = AccountEmailVerificationConfirmCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Prilerex.Core.AccountEmailVerificationConfirm).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AccountEmailVerificationConfirmSerializeHandler
                };

                // CreateObjectInfo combines the creator, the property and parameter initializers,
                // and the serialize handler into a single JsonTypeInfo.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Prilerex.Core.AccountEmailVerificationConfirm>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Describes Code, the single serializable property of AccountEmailVerificationConfirm, and
        /// returns it in a one-element array.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AccountEmailVerificationConfirmPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[1];

            // Reads use the getter. The setter always throws, so Code can only receive a value
            // through the parameterized creator and never by assignment after the object is built.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Prilerex.Core.AccountEmailVerificationConfirm),
                Converter = null,
                Getter = static obj => ((global::Prilerex.Core.AccountEmailVerificationConfirm)obj).Code,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Code",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Prilerex.Core.AccountEmailVerificationConfirm).GetProperty("Code", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // CreatePropertyInfo turns these values into the property's metadata, bound to the
            // given options.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            // Both flags mark Code as non-nullable for reading and for writing. Options that
            // enforce nullable annotations can use them to reject a null Code.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            return properties;
        }

        /// <summary>
        /// Writes {"code-name": value} using the PropName_code name. A null instance is written as
        /// JSON null.
        /// </summary>
        private void AccountEmailVerificationConfirmSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Prilerex.Core.AccountEmailVerificationConfirm value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_code, value.Code);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Code is described as a parameter even though the type is built with a parameterless
        /// constructor. IsMemberInitializer tells the reader that the value is applied in the
        /// object initializer rather than passed to the constructor.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] AccountEmailVerificationConfirmCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                // The Name must match the property name given in
                // AccountEmailVerificationConfirmPropInit, because that is how the JSON member is
                // tied to args[0].
                Name = "Code",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true,
            },
        };

        /// <summary>
        /// The <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo"/> for <see cref="global::Prilerex.Core.AccountMembership"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Prilerex.Core.AccountMembership> AccountMembership
        {
            // Uses the same cached lookup as the other properties, here for AccountMembership.
            get => _AccountMembership ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Prilerex.Core.AccountMembership>)Options.GetTypeInfo(typeof(global::Prilerex.Core.AccountMembership));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Prilerex.Core.AccountMembership> Create_AccountMembership(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A runtime custom converter for AccountMembership replaces everything built inside
            // this block.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Prilerex.Core.AccountMembership>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Prilerex.Core.AccountMembership> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Prilerex.Core.AccountMembership>
                {
                    // The parameterized creator passes 33 arguments, args[0] through args[32],
                    // straight into the AccountMembership constructor. Each cast unboxes to the
                    // exact parameter type, so a slot holding, for example, a boxed int where a
                    // long is expected throws InvalidCastException. The nullable DateTimeOffset
                    // and long slots accept null. The argument order must match
                    // AccountMembershipCtorParamInit and the type list passed to GetConstructor
                    // below.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Prilerex.Core.AccountMembership(
                        (global::System.Guid)args[0],
                        (global::Prilerex.Core.AccountRegion)args[1],
                        (string)args[2],
                        (bool)args[3],
                        (global::System.DateTimeOffset?)args[4],
                        (int)args[5],
                        (int)args[6],
                        (int)args[7],
                        (long)args[8],
                        (long)args[9],
                        (long)args[10],
                        (long)args[11],
                        (long)args[12],
                        (long)args[13],
                        (long)args[14],
                        (global::System.DateTimeOffset?)args[15],
                        (long?)args[16],
                        (long?)args[17],
                        (global::System.DateTimeOffset?)args[18],
                        (global::System.DateTimeOffset?)args[19],
                        (global::System.DateTimeOffset?)args[20],
                        (int)args[21],
                        (long?)args[22],
                        (long?)args[23],
                        (global::System.DateTimeOffset?)args[24],
                        (long?)args[25],
                        (long?)args[26],
                        (global::System.DateTimeOffset?)args[27],
                        (bool)args[28],
                        (bool)args[29],
                        (global::System.DateTimeOffset?)args[30],
                        (global::System.DateTimeOffset?)args[31],
                        (global::System.DateTimeOffset?)args[32]),
                    PropertyMetadataInitializer = _ => AccountMembershipPropInit(options),
                    ConstructorParameterMetadataInitializer = AccountMembershipCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Prilerex.Core.AccountMembership).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, new global::System.Type[]{typeof(global::System.Guid), typeof(global::Prilerex.Core.AccountRegion), typeof(string), typeof(bool), typeof(global::System.DateTimeOffset?), typeof(int), typeof(int), typeof(int), typeof(long), typeof(long), typeof(long), typeof(long), typeof(long), typeof(long), typeof(long), typeof(global::System.DateTimeOffset?), typeof(long?), typeof(long?), typeof(global::System.DateTimeOffset?), typeof(global::System.DateTimeOffset?), typeof(global::System.DateTimeOffset?), typeof(int), typeof(long?), typeof(long?), typeof(global::System.DateTimeOffset?), typeof(long?), typeof(long?), typeof(global::System.DateTimeOffset?), typeof(bool), typeof(bool), typeof(global::System.DateTimeOffset?), typeof(global::System.DateTimeOffset?), typeof(global::System.DateTimeOffset?)}, modifiers: null),
                    SerializeHandler = AccountMembershipSerializeHandler
                };

                // Builds the AccountMembership metadata from these values. As with the other
                // types, number handling is left to the options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Prilerex.Core.AccountMembership>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
            }
            // Tags the result with this context whether it came from a custom converter or from
            // the metadata built above.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#pragma warning restore CS0219 // Variable is assigned but its value is never used
#pragma warning restore CS0162 // Unreachable code detected
#pragma warning restore CS8602 // Dereference of a possibly null reference.
#pragma warning restore CS8604 // Possible null reference argument.
