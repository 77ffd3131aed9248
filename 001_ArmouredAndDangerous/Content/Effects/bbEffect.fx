// Placeholder for the missing billboard shader (BillBoards: CylBillboard; pBillboards: QuadBillboard).
// It declares every parameter the code sets, with the type the code passes, and both techniques;
// PlaceholderEffectProcessor (stubs/PlaceholderEffects) turns it into a plain textured effect:
// xWorld * xView * xProjection, xBillboardTexture at TEXCOORD0. The quads are not turned to the camera,
// and light and fog values are kept but not used.

float4x4 xWorld;
float4x4 xView;
float4x4 xProjection;
float3 xCamPos;
float3 xAllowedRotDir;
texture xBillboardTexture;
float4 LightColor;

bool fogEnable;
float4 FogColor;
float FogStart, FogEnd, FogDensity;

sampler textureSampler = sampler_state { Texture = <xBillboardTexture>; };

technique CylBillboard { pass P0 { } }
technique QuadBillboard { pass P0 { } }
