// Placeholder for the missing multitextured terrain shader (Terrain: MultiTextured).
// It declares every parameter the code sets, with the type the code passes, and the technique;
// PlaceholderEffectProcessor (stubs/PlaceholderEffects) turns it into a plain textured effect:
// xWorld * xView * xProjection, xTexture0 at TEXCOORD0. The other textures, the visibility map
// (xTexture) and the light values are kept but not used.

float4x4 xView;
float4x4 xProjection;
float4x4 xWorld;

texture xTexture;
texture xTexture0;
texture xTexture1;
texture xTexture2;
texture xTexture3;

bool xEnableLighting;
float3 xLightDirection;
float4 xLightColor;
float xAmbient;

sampler TextureSampler0 = sampler_state { Texture = <xTexture0>; };

technique MultiTextured { pass P0 { } }
