Shader "Custom/PipeViewShader"
{
    SubShader
    {
        Tags { "RenderPipeline" = "UniversalPipeline" "Queue" = "Overlay" }
        Pass
        {
            Cull Off
            HLSLPROGRAM
            #pragma vertex vert
            #pragma fragment frag
            #include "Packages/com.unity.render-pipelines.universal/ShaderLibrary/Core.hlsl"

            struct Attributes
            {
                float4 f0 : TEXCOORD0; // end A
                float4 f1 : TEXCOORD1; // end B, width in pixels
                uint u0 : TEXCOORD2; // r g b, select B (4), sign (2), active (1)
            };

            struct Varyings
            {
                float4 positionCS : SV_POSITION;
                float3 color : COLOR;
            };

            Varyings vert(Attributes input)
            {
                Varyings output;
                float4 a = TransformWorldToHClip(input.f0.xyz);
                float4 b = TransformWorldToHClip(input.f1.xyz);
                output.positionCS = (input.u0 & 4u) ? b : a;
                if (input.u0 & 1u)
                {
                    float2 direction = normalize((b.xy / b.w - a.xy / a.w) * _ScreenParams.xy);
                    float2 side = float2(-direction.y, direction.x) * ((input.u0 & 2u) ? 1.0 : -1.0);
                    output.positionCS.xy += side * input.f1.w / _ScreenParams.xy * output.positionCS.w;
                }
                output.color = float3(input.u0 >> 24, (input.u0 >> 16) & 255u, (input.u0 >> 8) & 255u) / 255.0;
                return output;
            }

            half4 frag(Varyings input) : SV_Target
            {
                return half4(input.color, 1);
            }
            ENDHLSL
        }
    }
}
