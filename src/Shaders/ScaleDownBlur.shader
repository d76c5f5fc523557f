// Averages five taps of _MainTex along _Direction (one source pixel in UV units times the strength).
Shader "Hidden/ScaleDownBlur"
{
	Properties
	{
		_MainTex ("Texture", 2D) = "white" {}
		_Direction ("Direction", Vector) = (0, 0, 0, 0)
	}
	SubShader
	{
		Cull Off ZWrite Off ZTest Always
		Pass
		{
			CGPROGRAM
			#pragma vertex vert_img
			#pragma fragment frag
			#include "UnityCG.cginc"

			sampler2D _MainTex;
			float4 _Direction;

			fixed4 frag(v2f_img i) : SV_Target
			{
				float2 d = _Direction.xy;
				return (tex2D(_MainTex, i.uv - 2 * d) + tex2D(_MainTex, i.uv - d) + tex2D(_MainTex, i.uv) + tex2D(_MainTex, i.uv + d) + tex2D(_MainTex, i.uv + 2 * d)) / 5;
			}
			ENDCG
		}
	}
}
