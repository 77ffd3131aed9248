// Placeholder for the missing cartoon shader of models (robots, bases, level models, health bars, traps).
// It declares every parameter the code sets, with the type the code passes, and every technique the
// code selects; PlaceholderEffectProcessor (stubs/PlaceholderEffects) turns it into a plain textured
// effect: World * view_proj_matrix, Texture at TEXCOORD0. The lighting, fog, glow, normal map, texture
// scroll, water, shadow and toon values are kept but not used.

float4x4 World;
float4x4 View;
float4x4 view_proj_matrix;
float3 EyeLoc;

bool fogEnable;
float4 FogColor;
float FogStart, FogEnd, FogDensity;

texture Texture;
texture GlowTexture;
texture NormalTexture;
textureCUBE Env_Texture;

bool enableTextureScroll;
float uv_Flag;          // set as int and as float
float time;
float speed;

bool lightEnable;
float4 amb;             // set as Vector4 and as float
float3 lightDir1, lightDir2;
float4 lightColor1, lightColor2;
float4 LightPosition, LightColor, LightAttenuation;

bool shadowEnable;
float4x4 LightViewProj, LightViewProj1;
texture ShadowMap;
texture ShadowMap1;
float3 shadowColor;
float planeAlpha;

sampler TextureSampler = sampler_state { Texture = <Texture>; };

technique Toon { pass P0 { } }
technique DirectionalLight { pass P0 { } }
technique DirectionalLightSpecular { pass P0 { } }
technique DirectionalLightSpecularNormal { pass P0 { } }
technique Textured { pass P0 { } }
technique NormalDepth { pass P0 { } }
technique Shadow { pass P0 { } }
technique Selected { pass P0 { } }
technique NormalWater { pass P0 { } }
technique WaterPlane { pass P0 { } }
technique WaterPlaneColor { pass P0 { } }
technique CreateShadowMap { pass P0 { } }
